using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a PayToSkipBuildingWork request: a building's work is finished early for premium currency */
public class ReqPayToSkipBuildingWork : ValvivexItem {

    /** Id of the building in the village layout */
    // Field number:   1
    [DefaultValue(0)]
    public int buildingId;

    /** Premium currency paid for the time left */
    // Field number:   2
    [DefaultValue(0)]
    public int premiumCost;

    /** Unix time in milliseconds */
    // Field number:   3
    [DefaultValue(0L)]
    public long finishTime;


    /** Construct empty instance*/
    public ReqPayToSkipBuildingWork() : base(null) {}

    /** Construct instance with root pointer */
    public ReqPayToSkipBuildingWork(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadIntZ();
          break;
        case 2:
          premiumCost = _input.ReadIntZ();
          break;
        case 3:
          finishTime = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(buildingId != 0) {
        _output.WriteZ(1u, buildingId);
      }

      if(premiumCost != 0) {
        _output.WriteZ(2u, premiumCost);
      }

      if(finishTime != 0) {
        _output.WriteZ(3u, finishTime);
      }
    }
  }
}
