using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a StartPurchase request: whether the purchase may go on to the store */
public class RespStartPurchase : ValvivexItem {

    public enum Result : int {
      Unknown = 0,
      Ok = 1,
      Refused = 2,
    }

    // Field number:   1
    [DefaultValue(Result.Unknown)]
    public Result result;


    /** Construct empty instance*/
    public RespStartPurchase() : base(null) {}

    /** Construct instance with root pointer */
    public RespStartPurchase(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          result = (Result)_input.ReadUint();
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
