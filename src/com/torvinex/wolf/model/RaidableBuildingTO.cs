using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The resources a building of the defender holds for raiding */
public class RaidableBuildingTO : ValvivexItem {

    public enum RaidableBuildingType : int {
      Unknown = 0,
      Mine = 1,
      Storage = 2,
    }


    /** Entity id of the building in the layout */
    // Field number:   1
    [DefaultValue(0)]
    public int buildingId;

    // Field number:   2
    [DefaultValue(RaidableBuildingType.Unknown)]
    public RaidableBuildingType type = RaidableBuildingType.Unknown;

    // Field number:   3
    public Resource[] resource = new Resource[0];


    /** Construct empty instance*/
    public RaidableBuildingTO() : base(null) {}

    /** Construct instance with root pointer */
    public RaidableBuildingTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadIntZ();
          break;
        case 2:
          type = (RaidableBuildingType)_input.ReadUint();
          break;
        case 3:
          resource = (Resource[])_input.ReadObjects(typeof(Resource));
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

      if(type != RaidableBuildingType.Unknown) {
        _output.Write(2u, (uint)type);
      }

      if(resource != null && resource.Length > 0) {
        _output.Write(3u, resource);
      }

    }
  }
}
