using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a UpgradeTechnique request */
public class ReqUpgradeTechnique : ValvivexItem {

    /** Id of the troop template whose technique advances */
    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;

    /** Upgrade path of each spark chunk spent, one technique step per chunk */
    // Field number:   2
    public string[] sparkUpgradePathIds = new string[0];

    /** The costs of the steps, one entry per resource type */
    // Field number:   3
    public Resource[] costs = new Resource[0];


    /** Construct empty instance*/
    public ReqUpgradeTechnique() : base(null) {}

    /** Construct instance with root pointer */
    public ReqUpgradeTechnique(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopId = _input.ReadString();
          break;
        case 2:
          sparkUpgradePathIds = _input.ReadStrings();
          break;
        case 3:
          costs = (Resource[])_input.ReadObjects(typeof(Resource));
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

      if(sparkUpgradePathIds != null) {
        _output.Write(2u, sparkUpgradePathIds);
      }

      if(costs != null) {
        _output.Write(3u, costs);
      }
    }
  }
}
