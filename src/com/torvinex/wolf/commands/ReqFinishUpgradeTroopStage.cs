using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a FinishUpgradeTroopStage request */
public class ReqFinishUpgradeTroopStage : ValvivexItem {

    /** Id of the troop template in the workshop */
    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;

    /** Unix time in milliseconds */
    // Field number:   2
    [DefaultValue(0L)]
    public long finishTime;


    /** Construct empty instance*/
    public ReqFinishUpgradeTroopStage() : base(null) {}

    /** Construct instance with root pointer */
    public ReqFinishUpgradeTroopStage(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopId = _input.ReadString();
          break;
        case 2:
          finishTime = _input.ReadLongZ();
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

      if(finishTime != 0) {
        _output.WriteZ(2u, finishTime);
      }
    }
  }
}
