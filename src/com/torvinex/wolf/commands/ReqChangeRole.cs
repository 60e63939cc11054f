using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ChangeRole request */
public class ReqChangeRole : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;

    /** The id of the role */
    // Field number:   2
    [DefaultValue("")]
    public string newRole = string.Empty;


    /** Construct empty instance*/
    public ReqChangeRole() : base(null) {}

    /** Construct instance with root pointer */
    public ReqChangeRole(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          clide = _input.ReadString();
          break;
        case 2:
          newRole = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(clide)) {
        _output.Write(1u, clide);
      }

      if(!string.IsNullOrEmpty(newRole)) {
        _output.Write(2u, newRole);
      }
    }
  }
}
