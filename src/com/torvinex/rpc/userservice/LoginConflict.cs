using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.rpc.userservice {
/** <b>Value</b> A profile found for one of the accounts of a login, when they name different profiles */
public class LoginConflict : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;

    /** The account that names this profile */
    // Field number:   2
    [DefaultValue(LoginBy.UNKNOWN)]
    public LoginBy type;


    /** Construct empty instance*/
    public LoginConflict() : base(null) {}

    /** Construct instance with root pointer */
    public LoginConflict(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          clide = _input.ReadString();
          break;
        case 2:
          type = (LoginBy)_input.ReadUint();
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

      if((int)type != 0) {
        _output.Write(2u, (uint)type);
      }
    }
  }
}
