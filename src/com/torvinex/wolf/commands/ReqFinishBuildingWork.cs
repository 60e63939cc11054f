using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a FinishBuildingWork request: a building whose work time is over is finished */
public class ReqFinishBuildingWork : ValvivexItem {

    /** Id of the building in the village layout */
    // Field number:   1
    [DefaultValue(0)]
    public int buildingId;

    /** Unix time in milliseconds */
    // Field number:   2
    [DefaultValue(0L)]
    public long finishTime;


    /** Construct empty instance*/
    public ReqFinishBuildingWork() : base(null) {}

    /** Construct instance with root pointer */
    public ReqFinishBuildingWork(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadIntZ();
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
      if(buildingId != 0) {
        _output.WriteZ(1u, buildingId);
      }

      if(finishTime != 0) {
        _output.WriteZ(2u, finishTime);
      }
    }
  }
}
