/*
 * Holds one campaign node's progress for serialization: ReadKey fills the node id, the completed
 * flag and the raided resources by field number, and Write sends each one only when it is set. An
 * empty id, a false flag or an empty raided list is left off the wire, so after a round trip these
 * read back as their initial values.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> Progress in one campaign battle */
public class PlayedCampaignNodeTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string nodeId = string.Empty;

    // Field number:   2
    [DefaultValue(false)]
    public bool completed;

    /** Resources already taken from this node */
    // Field number:   3
    public Resource[] raided = new Resource[0];


    /** Construct empty instance*/
    public PlayedCampaignNodeTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayedCampaignNodeTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          nodeId = _input.ReadString();
          break;
        case 2:
          completed = _input.ReadBool();
          break;
        case 3:
          raided = (Resource[])_input.ReadObjects(typeof(Resource));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(nodeId)) {
        _output.Write(1u, nodeId);
      }

      // Only true is written; a missing field leaves the flag at its initial false.
      if(completed) {
        _output.Write(2u, completed);
      }

      if(raided != null && raided.Length > 0) {
        _output.Write(3u, raided);
      }
    }
  }
}
