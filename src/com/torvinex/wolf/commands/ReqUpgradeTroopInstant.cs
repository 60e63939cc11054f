using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a UpgradeTroopInstant request */
public class ReqUpgradeTroopInstant : ValvivexItem {

    /** Id of the troop template the troop levels up from */
    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;

    /** Id of the troop template it levels up to */
    // Field number:   2
    [DefaultValue("")]
    public string targetTroopId = string.Empty;

    /** The battle whose experience allowed the upgrade; empty outside the post-battle screen */
    // Field number:   3
    [DefaultValue("")]
    public string battleId = string.Empty;


    /** Construct empty instance*/
    public ReqUpgradeTroopInstant() : base(null) {}

    /** Construct instance with root pointer */
    public ReqUpgradeTroopInstant(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopId = _input.ReadString();
          break;
        case 2:
          targetTroopId = _input.ReadString();
          break;
        case 3:
          battleId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(troopId)) {
        _output.Write(1u, troopId);
      }

      if(!string.IsNullOrEmpty(targetTroopId)) {
        _output.Write(2u, targetTroopId);
      }

      if(!string.IsNullOrEmpty(battleId)) {
        _output.Write(3u, battleId);
      }
    }
  }
}
