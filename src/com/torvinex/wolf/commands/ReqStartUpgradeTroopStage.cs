using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a StartUpgradeTroopStage request */
public class ReqStartUpgradeTroopStage : ValvivexItem {

    /** Id of the troop template that goes into the workshop */
    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;

    /** Id of the troop template the stage upgrade leads to */
    // Field number:   2
    [DefaultValue("")]
    public string targetTroopId = string.Empty;

    /** Workshop slot the troop takes */
    // Field number:   3
    [DefaultValue(0)]
    public int slotIndex;

    /** Unix time in milliseconds */
    // Field number:   4
    [DefaultValue(0L)]
    public long startTime;


    /** Construct empty instance*/
    public ReqStartUpgradeTroopStage() : base(null) {}

    /** Construct instance with root pointer */
    public ReqStartUpgradeTroopStage(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopId = _input.ReadString();
          break;
        case 2:
          targetTroopId = _input.ReadString();
          break;
        case 3:
          slotIndex = _input.ReadIntZ();
          break;
        case 4:
          startTime = _input.ReadLongZ();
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

      if(slotIndex != 0) {
        _output.WriteZ(3u, slotIndex);
      }

      if(startTime != 0) {
        _output.WriteZ(4u, startTime);
      }
    }
  }
}
