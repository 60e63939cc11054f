using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A building left standing after a battle, and the share of its health it kept */
public class SurvivingBuildingTO : ValvivexItem {

    /** Entity id of the building in the layout */
    // Field number:   1
    [DefaultValue("")]
    public string buildingId = string.Empty;

    /** 0 to 1 */
    // Field number:   2
    [DefaultValue(0f)]
    public float healthPercentage;


    /** Construct empty instance*/
    public SurvivingBuildingTO() : base(null) {}

    /** Construct instance with root pointer */
    public SurvivingBuildingTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadString();
          break;
        case 2:
          healthPercentage = _input.ReadFloat();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(buildingId)) {
        _output.Write(1u, buildingId);
      }

      if(healthPercentage != 0f) {
        _output.Write(2u, healthPercentage);
      }

    }
  }
}
