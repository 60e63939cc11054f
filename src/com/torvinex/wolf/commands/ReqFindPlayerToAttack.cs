using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a FindPlayerToAttack request: the battle zone the player searches in */
public class ReqFindPlayerToAttack : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string battleZoneId = string.Empty;


    /** Construct empty instance*/
    public ReqFindPlayerToAttack() : base(null) {}

    /** Construct instance with root pointer */
    public ReqFindPlayerToAttack(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          battleZoneId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(battleZoneId)) {
        _output.Write(1u, battleZoneId);
      }

    }
  }
}
