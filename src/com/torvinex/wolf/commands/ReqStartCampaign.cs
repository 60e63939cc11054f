using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a StartCampaign request: the campaign battle the player starts */
public class ReqStartCampaign : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string campaignGroupId = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string campaignNodeId = string.Empty;


    /** Construct empty instance*/
    public ReqStartCampaign() : base(null) {}

    /** Construct instance with root pointer */
    public ReqStartCampaign(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          campaignGroupId = _input.ReadString();
          break;
        case 2:
          campaignNodeId = _input.ReadString();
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

    }
  }
}
