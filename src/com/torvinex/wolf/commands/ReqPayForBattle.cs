using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a PayForBattle request: the campaign battle whose cost the player paid */
public class ReqPayForBattle : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string campaignGroupId = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string campaignNodeId = string.Empty;

    // Field number:   3
    [DefaultValue(null)]
    public Resource cost;


    /** Construct empty instance*/
    public ReqPayForBattle() : base(null) {}

    /** Construct instance with root pointer */
    public ReqPayForBattle(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          campaignGroupId = _input.ReadString();
          break;
        case 2:
          campaignNodeId = _input.ReadString();
          break;
        case 3:
          cost = (Resource)_input.ReadObject(typeof(Resource));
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

      if(cost != null) {
        _output.Write(3u, cost);
      }

    }
  }
}
