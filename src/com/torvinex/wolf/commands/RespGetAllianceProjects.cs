using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a GetAllianceProjects request */
public class RespGetAllianceProjects : ValvivexItem {

    // Field number:   1
    public AllianceProjectStatusTO[] projects = new AllianceProjectStatusTO[0];


    /** Construct empty instance*/
    public RespGetAllianceProjects() : base(null) {}

    /** Construct instance with root pointer */
    public RespGetAllianceProjects(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          projects = (AllianceProjectStatusTO[])_input.ReadObjects(typeof(AllianceProjectStatusTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(projects != null && projects.Length > 0) {
        _output.Write(1u, projects);
      }
    }
  }
}
