/*
 * Carries a battle's id, type and result under keys 1 to 3; Write sends only fields that hold a
 * value, so a key that is absent leaves its field at the default.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a FinishBattle request: the result of a battle against another player */
public class ReqFinishBattle : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string battleId = string.Empty;

    // Field number:   2
    [DefaultValue(BattleType.BTUnknown)]
    public BattleType battleType = BattleType.BTUnknown;

    // Field number:   3
    [DefaultValue(null)]
    public BattleResultTO result;


    /** Construct empty instance*/
    public ReqFinishBattle() : base(null) {}

    /** Construct instance with root pointer */
    public ReqFinishBattle(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          battleId = _input.ReadString();
          break;
        case 2:
          // The enum arrives as an unsigned number and is cast without a check, so a number with
          // no BattleType member is kept as that number.
          battleType = (BattleType)_input.ReadUint();
          break;
        case 3:
          result = (BattleResultTO)_input.ReadObject(typeof(BattleResultTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(battleId)) {
        _output.Write(1u, battleId);
      }

      // BTUnknown is the field default, so leaving it off reads back the same value.
      if(battleType != BattleType.BTUnknown) {
        _output.Write(2u, (uint)battleType);
      }

      if(result != null) {
        _output.Write(3u, result);
      }

    }
  }
}
