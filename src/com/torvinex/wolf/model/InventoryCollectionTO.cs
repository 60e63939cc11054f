/*
 * Wraps the player's inventory as a single repeated field of item messages, decoded with
 * ReadObjects and written only when the array holds at least one item.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The player's inventory */
public class InventoryCollectionTO : ValvivexItem {

    // Field number:   1
    public InventoryItemTO[] items = new InventoryItemTO[0];


    /** Construct empty instance*/
    public InventoryCollectionTO() : base(null) {}

    /** Construct instance with root pointer */
    public InventoryCollectionTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          items = (InventoryItemTO[])_input.ReadObjects(typeof(InventoryItemTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // Null and empty arrays are both omitted, so either one reads back as the empty array from
      // the initializer.
      if(items != null && items.Length > 0) {
        _output.Write(1u, items);
      }
    }
  }
}
