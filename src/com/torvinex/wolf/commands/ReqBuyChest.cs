using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a BuyChest request: the shop chest bought, and the shop item it was bought from */
public class ReqBuyChest : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string shopChestId = string.Empty;

    /** The scheduled shop item, when bought from one */
    // Field number:   2
    [DefaultValue("")]
    public string itemId = string.Empty;


    /** Construct empty instance*/
    public ReqBuyChest() : base(null) {}

    /** Construct instance with root pointer */
    public ReqBuyChest(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          shopChestId = _input.ReadString();
          break;
        case 2:
          itemId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(shopChestId)) {
        _output.Write(1u, shopChestId);
      }

      if(!string.IsNullOrEmpty(itemId)) {
        _output.Write(2u, itemId);
      }
    }
  }
}
