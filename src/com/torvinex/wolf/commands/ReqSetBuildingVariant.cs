using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a SetBuildingVariant request: a building of the home base takes another of its template's variants */
public class ReqSetBuildingVariant : ValvivexItem {

    /** Id of the building in the village layout */
    // Field number:   1
    [DefaultValue(0)]
    public int buildingId;

    /** Name of the variant */
    // Field number:   2
    [DefaultValue("")]
    public string variant = string.Empty;


    /** Construct empty instance*/
    public ReqSetBuildingVariant() : base(null) {}

    /** Construct instance with root pointer */
    public ReqSetBuildingVariant(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadIntZ();
          break;
        case 2:
          variant = _input.ReadString();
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

      if(!string.IsNullOrEmpty(variant)) {
        _output.Write(2u, variant);
      }
    }
  }
}
