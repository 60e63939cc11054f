/*
 * Holds the server's verdict on one purchase receipt, by sku and bundle id, and turns it to and
 * from numbered fields.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> What the server made of one purchase receipt */
public class ConsumePurchaseResult : ValvivexItem {

    public enum Result : int {
      /// <summary>
      /// Default value; Write leaves it out, so a result never set reads back as Unknown.
      /// </summary>
      Unknown = 0,
      Success = 1,
      AlreadyConsumed = 2,
      Failed = 3,
    }

    // Field number:   1
    [DefaultValue("")]
    public string sku = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string bundleId = string.Empty;

    // Field number:   3
    [DefaultValue(Result.Unknown)]
    public Result result;


    /** Construct empty instance*/
    public ConsumePurchaseResult() : base(null) {}

    /** Construct instance with root pointer */
    public ConsumePurchaseResult(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          sku = _input.ReadString();
          break;
        case 2:
          bundleId = _input.ReadString();
          break;
        case 3:
          result = (Result)_input.ReadUint();
          break;
        default:
          // Unknown keys are skipped, so fields this class does not know do not break reading.
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // Empty strings are not written and read back as empty, so empty and missing cannot be told
      // apart.
      if(!string.IsNullOrEmpty(sku)) {
        _output.Write(1u, sku);
      }

      if(!string.IsNullOrEmpty(bundleId)) {
        _output.Write(2u, bundleId);
      }

      if((int)result != 0) {
        _output.Write(3u, (uint)result);
      }
    }
  }
}
