using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A stack of one reward in the inventory */
public class InventoryItemTO : ValvivexItem {

    // Field number:   1
    public BaseReward reward;

    // Field number:   2
    [DefaultValue(0)]
    public int count;

    /** Server time in milliseconds of the last change */
    // Field number:   3
    [DefaultValue(0L)]
    public long updatedTime;


    /** Construct empty instance*/
    public InventoryItemTO() : base(null) {}

    /** Construct instance with root pointer */
    public InventoryItemTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          reward = BaseReward.ReadAndCreate(_input);
          break;
        case 2:
          count = _input.ReadIntZ();
          break;
        case 3:
          updatedTime = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(reward != null) {
        _output.Write(1u, reward);
      }

      if(count != 0) {
        _output.WriteZ(2u, count);
      }

      if(updatedTime != 0L) {
        _output.WriteZ(3u, updatedTime);
      }
    }
  }
}
