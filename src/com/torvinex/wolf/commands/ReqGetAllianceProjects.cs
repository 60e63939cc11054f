using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a GetAllianceProjects request */
public class ReqGetAllianceProjects : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string allianceId = string.Empty;

    /** The project level whose donors are wanted; empty for the totals of every level */
    // Field number:   2
    [DefaultValue("")]
    public string projectTemplateId = string.Empty;


    /** Construct empty instance*/
    public ReqGetAllianceProjects() : base(null) {}

    /** Construct instance with root pointer */
    public ReqGetAllianceProjects(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          allianceId = _input.ReadString();
          break;
        case 2:
          projectTemplateId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(allianceId)) {
        _output.Write(1u, allianceId);
      }

      if(!string.IsNullOrEmpty(projectTemplateId)) {
        _output.Write(2u, projectTemplateId);
      }
    }
  }
}
