/*
 * Carries receiptJson and a StoreType as fields 1 and 2. Each is omitted from the output when it
 * holds its default.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ConsumePurchase request */
public class ReqConsumePurchase : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string receiptJson = string.Empty;

    // Field number:   2
    [DefaultValue(StoreType.UNKNOWN_STORE)]
    public StoreType storeType;


    /** Construct empty instance*/
    public ReqConsumePurchase() : base(null) {}

    /** Construct instance with root pointer */
    public ReqConsumePurchase(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          receiptJson = _input.ReadString();
          break;
        case 2:
          // The unsigned number is cast straight to StoreType. A C# enum cast does no range check,
          // so a value with no named member is kept as it is.
          storeType = (StoreType)_input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(receiptJson)) {
        _output.Write(1u, receiptJson);
      }

      // storeType has no initializer, so it starts at the enum's zero value. This check leaves
      // exactly that value out.
      if((int)storeType != 0) {
        _output.Write(2u, (uint)storeType);
      }
    }
  }
}
