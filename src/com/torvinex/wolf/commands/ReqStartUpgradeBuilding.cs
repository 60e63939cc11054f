using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a StartUpgradeBuilding request: work starts on a building of the home base */
public class ReqStartUpgradeBuilding : ValvivexItem {

    /** Id of the building in the village layout */
    // Field number:   1
    [DefaultValue(0)]
    public int buildingId;

    /** Id of the building template worked towards; empty when the building is being removed */
    // Field number:   2
    [DefaultValue("")]
    public string targetBuildingId = string.Empty;

    /** Unix time in milliseconds */
    // Field number:   3
    [DefaultValue(0L)]
    public long startTime;


    /** Construct empty instance*/
    public ReqStartUpgradeBuilding() : base(null) {}

    /** Construct instance with root pointer */
    public ReqStartUpgradeBuilding(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadIntZ();
          break;
        case 2:
          targetBuildingId = _input.ReadString();
          break;
        case 3:
          startTime = _input.ReadLongZ();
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

      if(!string.IsNullOrEmpty(targetBuildingId)) {
        _output.Write(2u, targetBuildingId);
      }

      if(startTime != 0) {
        _output.WriteZ(3u, startTime);
      }
    }
  }
}
