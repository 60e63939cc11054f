/*
 * Carries campaignGroupId, campaignNodeId, a completed flag, an array of raided Resource entries
 * and a nested BattleResultTO as fields 1 to 5. Each field is left out when it holds its initial
 * value.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a SaveCampaign request: how a campaign battle went */
public class ReqSaveCampaign : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string campaignGroupId = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string campaignNodeId = string.Empty;

    // Field number:   3
    [DefaultValue(false)]
    public bool completed;

    // Field number:   4
    public Resource[] raided = new Resource[0];

    // Field number:   5
    [DefaultValue(null)]
    public BattleResultTO result;


    /** Construct empty instance*/
    public ReqSaveCampaign() : base(null) {}

    /** Construct instance with root pointer */
    public ReqSaveCampaign(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          campaignGroupId = _input.ReadString();
          break;
        case 2:
          campaignNodeId = _input.ReadString();
          break;
        case 3:
          completed = _input.ReadBool();
          break;
        case 4:
          // The array from ReadObjects replaces the initial empty array rather than adding to it.
          raided = (Resource[])_input.ReadObjects(typeof(Resource));
          break;
        case 5:
          result = (BattleResultTO)_input.ReadObject(typeof(BattleResultTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(campaignGroupId)) {
        _output.Write(1u, campaignGroupId);
      }

      if(!string.IsNullOrEmpty(campaignNodeId)) {
        _output.Write(2u, campaignNodeId);
      }

      // Only true is written. A false flag is dropped and decodes as the bool default, false.
      if(completed) {
        _output.Write(3u, completed);
      }

      // An empty raided array is handled like null and left out. A reader then keeps its own
      // zero-length array, never null.
      if(raided != null && raided.Length > 0) {
        _output.Write(4u, raided);
      }

      // result starts null and stays null in a decoded request when field 5 is absent.
      if(result != null) {
        _output.Write(5u, result);
      }

    }
  }
}
