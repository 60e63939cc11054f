using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a KickMember request: a member is put out of the player's alliance */
public class ReqKickMember : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;

    /** Message to the member kicked */
    // Field number:   2
    [DefaultValue("")]
    public string comment = string.Empty;


    /** Construct empty instance*/
    public ReqKickMember() : base(null) {}

    /** Construct instance with root pointer */
    public ReqKickMember(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          clide = _input.ReadString();
          break;
        case 2:
          comment = _input.ReadString();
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

      if(!string.IsNullOrEmpty(comment)) {
        _output.Write(2u, comment);
      }
    }
  }
}
