using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.rpc.userservice {
/** <b>Request</b> Signs the device in; an empty cinta asks for a new account */
public class ReqAuth : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string cinta = string.Empty;

    /** The account that decides between conflicting profiles */
    // Field number:   2
    [DefaultValue(LoginBy.UNKNOWN)]
    public LoginBy loginBy;

    // Field number:   3
    [DefaultValue("")]
    public string googlePlayId = string.Empty;

    // Field number:   4
    [DefaultValue("")]
    public string gameCenterId = string.Empty;

    // Field number:   5
    [DefaultValue("")]
    public string facebookId = string.Empty;


    /** Construct empty instance*/
    public ReqAuth() : base(null) {}

    /** Construct instance with root pointer */
    public ReqAuth(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          cinta = _input.ReadString();
          break;
        case 2:
          loginBy = (LoginBy)_input.ReadUint();
          break;
        case 3:
          googlePlayId = _input.ReadString();
          break;
        case 4:
          gameCenterId = _input.ReadString();
          break;
        case 5:
          facebookId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(cinta)) {
        _output.Write(1u, cinta);
      }

      if((int)loginBy != 0) {
        _output.Write(2u, (uint)loginBy);
      }

      if(!string.IsNullOrEmpty(googlePlayId)) {
        _output.Write(3u, googlePlayId);
      }

      if(!string.IsNullOrEmpty(gameCenterId)) {
        _output.Write(4u, gameCenterId);
      }

      if(!string.IsNullOrEmpty(facebookId)) {
        _output.Write(5u, facebookId);
      }
    }
  }
}
