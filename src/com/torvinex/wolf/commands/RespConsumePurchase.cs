/*
 * Holds the server's answer to consuming a purchase: an outcome code, whether the receipt may be
 * resent, whether to show an error, and a result per purchase. ReadKey fills fields by wire field
 * number, and Write emits only the values that differ from their defaults.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a ConsumePurchase request */
public class RespConsumePurchase : ValvivexItem {

    /// <summary>
    /// The numbers are wire values, and Unknown is what the field holds when key 1 never arrives.
    /// </summary>
    public enum Result : int {
      Unknown = 0,
      Success = 1,
      Failed = 2,
    }

    // Field number:   1
    [DefaultValue(Result.Unknown)]
    public Result result;

    /** The receipt may be sent again later */
    // Field number:   2
    [DefaultValue(false)]
    public bool retry;

    // Field number:   3
    [DefaultValue(false)]
    public bool showError;

    // Field number:   4
    public ConsumePurchaseResult[] consumedPurchases = new ConsumePurchaseResult[0];


    /** Construct empty instance*/
    public RespConsumePurchase() : base(null) {}

    /** Construct instance with root pointer */
    public RespConsumePurchase(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      // If a key repeats, the later value overwrites the earlier one. Unknown keys are skipped, so
      // newer fields don't break this reader.
      switch(_key) {
        case 1:
          result = (Result)_input.ReadUint();
          break;
        case 2:
          retry = _input.ReadBool();
          break;
        case 3:
          showError = _input.ReadBool();
          break;
        case 4:
          consumedPurchases = (ConsumePurchaseResult[])_input.ReadObjects(typeof(ConsumePurchaseResult));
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

      if(retry) {
        _output.Write(2u, retry);
      }

      if(showError) {
        _output.Write(3u, showError);
      }

      // An empty array is still written, and only null is left out.
      if(consumedPurchases != null) {
        _output.Write(4u, consumedPurchases);
      }
    }
  }
}
