using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a RedeemPromoCode request */
public class RespRedeemPromoCode : ValvivexItem {

    /// <summary>
    /// Each name other than Ok, lowercased, ends the key of its error text.
    /// </summary>
    public enum RedeemPromoCodeResult : int {
      Unknown = 0,
      Ok = 1,
      InvalidCode = 2,
      AlreadyRedeemed = 3,
      Expired = 4,
    }

    // Field number:   1
    [DefaultValue(RedeemPromoCodeResult.Unknown)]
    public RedeemPromoCodeResult result;


    /** Construct empty instance*/
    public RespRedeemPromoCode() : base(null) {}

    /** Construct instance with root pointer */
    public RespRedeemPromoCode(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          result = (RedeemPromoCodeResult)_input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if((int)result != 0) {
        _output.Write(1u, (uint)result);
      }
    }
  }
}
