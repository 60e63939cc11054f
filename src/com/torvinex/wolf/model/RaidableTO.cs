using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The resources a battle can raid, building by building */
public class RaidableTO : ValvivexItem {

    // Field number:   1
    public RaidableBuildingTO[] buildings = new RaidableBuildingTO[0];


    /** Construct empty instance*/
    public RaidableTO() : base(null) {}

    /** Construct instance with root pointer */
    public RaidableTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildings = (RaidableBuildingTO[])_input.ReadObjects(typeof(RaidableBuildingTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(buildings != null && buildings.Length > 0) {
        _output.Write(1u, buildings);
      }

    }
  }
}
