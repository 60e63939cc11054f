using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a PlaceBuilding request: a bought building is put down in the home base and its construction starts */
public class ReqPlaceBuilding : ValvivexItem {

    /** Id of the new building in the village layout */
    // Field number:   1
    [DefaultValue(0)]
    public int buildingId;

    /** Id of the building template placed */
    // Field number:   2
    [DefaultValue("")]
    public string buildingTemplateId = string.Empty;

    // Field number:   3
    [DefaultValue(0)]
    public int x;

    // Field number:   4
    [DefaultValue(0)]
    public int y;

    /** Unix time in milliseconds */
    // Field number:   5
    [DefaultValue(0L)]
    public long startTime;


    /** Construct empty instance*/
    public ReqPlaceBuilding() : base(null) {}

    /** Construct instance with root pointer */
    public ReqPlaceBuilding(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadIntZ();
          break;
        case 2:
          buildingTemplateId = _input.ReadString();
          break;
        case 3:
          x = _input.ReadIntZ();
          break;
        case 4:
          y = _input.ReadIntZ();
          break;
        case 5:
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

      if(!string.IsNullOrEmpty(buildingTemplateId)) {
        _output.Write(2u, buildingTemplateId);
      }

      if(x != 0) {
        _output.WriteZ(3u, x);
      }

      if(y != 0) {
        _output.WriteZ(4u, y);
      }

      if(startTime != 0) {
        _output.WriteZ(5u, startTime);
      }
    }
  }
}
