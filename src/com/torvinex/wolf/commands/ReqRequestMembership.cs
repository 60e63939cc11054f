using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a RequestMembership request: the player asks to join an alliance */
public class ReqRequestMembership : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string allianceId = string.Empty;


    /** Construct empty instance*/
    public ReqRequestMembership() : base(null) {}

    /** Construct instance with root pointer */
    public ReqRequestMembership(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          allianceId = _input.ReadString();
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
    }
  }
}
