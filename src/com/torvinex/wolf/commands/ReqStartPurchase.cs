using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a StartPurchase request: the bundle about to be bought in the store */
public class ReqStartPurchase : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string bundleId = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string skuId = string.Empty;


    /** Construct empty instance*/
    public ReqStartPurchase() : base(null) {}

    /** Construct instance with root pointer */
    public ReqStartPurchase(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          bundleId = _input.ReadString();
          break;
        case 2:
          skuId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(bundleId)) {
        _output.Write(1u, bundleId);
      }

      if(!string.IsNullOrEmpty(skuId)) {
        _output.Write(2u, skuId);
      }
    }
  }
}
