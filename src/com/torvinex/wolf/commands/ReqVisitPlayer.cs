using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a VisitPlayer request: another player's base, to look at */
public class ReqVisitPlayer : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;


    /** Construct empty instance*/
    public ReqVisitPlayer() : base(null) {}

    /** Construct instance with root pointer */
    public ReqVisitPlayer(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          clide = _input.ReadString();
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
    }
  }
}
