using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a Abdicate request */
public class ReqAbdicate : ValvivexItem {

    /** The member who becomes the creator */
    // Field number:   1
    [DefaultValue("")]
    public string newKingClide = string.Empty;


    /** Construct empty instance*/
    public ReqAbdicate() : base(null) {}

    /** Construct instance with root pointer */
    public ReqAbdicate(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          newKingClide = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(newKingClide)) {
        _output.Write(1u, newKingClide);
      }
    }
  }
}
