using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a RedeemPromoCode request */
public class ReqRedeemPromoCode : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string code = string.Empty;


    /** Construct empty instance*/
    public ReqRedeemPromoCode() : base(null) {}

    /** Construct instance with root pointer */
    public ReqRedeemPromoCode(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          code = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(code)) {
        _output.Write(1u, code);
      }
    }
  }
}
