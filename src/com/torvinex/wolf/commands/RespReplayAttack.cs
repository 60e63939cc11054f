using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of a ReplayAttack response: the battle, the defender's layout and troop levels it was fought against */
public class RespReplayAttack : ValvivexItem {

    /// <summary>
    /// Only Ok comes with the battle.
    /// </summary>
    public enum ReplayAttackStatus : int {
      UnknownReplayAttackStatus = 0,
      OkReplayAttackStatus = 1,
      NotFoundReplayAttackStatus = 2,
    }


    // Field number:   1
    [DefaultValue(ReplayAttackStatus.UnknownReplayAttackStatus)]
    public ReplayAttackStatus status = ReplayAttackStatus.UnknownReplayAttackStatus;

    // Field number:   2
    [DefaultValue(null)]
    public BattleResultTO battleResult;

    // Field number:   3
    [DefaultValue(null)]
    public VillageLayout villageLayout;

    // Field number:   4
    [DefaultValue(null)]
    public TroopLevelsTO troops;


    /** Construct empty instance*/
    public RespReplayAttack() : base(null) {}

    /** Construct instance with root pointer */
    public RespReplayAttack(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          status = (ReplayAttackStatus)_input.ReadUint();
          break;
        case 2:
          battleResult = (BattleResultTO)_input.ReadObject(typeof(BattleResultTO));
          break;
        case 3:
          villageLayout = (VillageLayout)_input.ReadObject(typeof(VillageLayout));
          break;
        case 4:
          troops = (TroopLevelsTO)_input.ReadObject(typeof(TroopLevelsTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(status != ReplayAttackStatus.UnknownReplayAttackStatus) {
        _output.Write(1u, (uint)status);
      }

      if(battleResult != null) {
        _output.Write(2u, battleResult);
      }

      if(villageLayout != null) {
        _output.Write(3u, villageLayout);
      }

      if(troops != null) {
        _output.Write(4u, troops);
      }

    }
  }
}
