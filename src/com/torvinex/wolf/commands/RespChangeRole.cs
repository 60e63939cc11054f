using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a ChangeRole request */
public class RespChangeRole : ValvivexItem {

    public enum ChangeRoleStatus : int {
      Unknown = 0,
      Ok = 1,
      NotAllowed = 2,
    }

    // Field number:   1
    [DefaultValue(ChangeRoleStatus.Unknown)]
    public ChangeRoleStatus status;


    /** Construct empty instance*/
    public RespChangeRole() : base(null) {}

    /** Construct instance with root pointer */
    public RespChangeRole(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          status = (ChangeRoleStatus)_input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if((int)status != 0) {
        _output.Write(1u, (uint)status);
      }
    }
  }
}
