using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a PayToSkipAllianceProjectCooldown request: the player pays to donate again before the cooldown is over */
public class ReqPayToSkipAllianceProjectCooldown : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string projectTemplateId = string.Empty;

    // Field number:   2
    public Resource cost;

    /** The cooldown left, as the player saw it */
    // Field number:   3
    [DefaultValue(0)]
    public int cooldownSeconds;


    /** Construct empty instance*/
    public ReqPayToSkipAllianceProjectCooldown() : base(null) {}

    /** Construct instance with root pointer */
    public ReqPayToSkipAllianceProjectCooldown(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          projectTemplateId = _input.ReadString();
          break;
        case 2:
          cost = (Resource)_input.ReadObject(typeof(Resource));
          break;
        case 3:
          cooldownSeconds = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(projectTemplateId)) {
        _output.Write(1u, projectTemplateId);
      }

      if(cost != null) {
        _output.Write(2u, cost);
      }

      if(cooldownSeconds != 0) {
        _output.WriteZ(3u, cooldownSeconds);
      }
    }
  }
}
