using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a HarvestStones request: the battle stones that came back by recharge */
public class ReqHarvestStones : ValvivexItem {

    /** How many stones came back */
    // Field number:   1
    [DefaultValue(0)]
    public int amount;

    /** Server time in milliseconds from which the next stone recharges */
    // Field number:   2
    [DefaultValue(0L)]
    public long harvestTime;


    /** Construct empty instance*/
    public ReqHarvestStones() : base(null) {}

    /** Construct instance with root pointer */
    public ReqHarvestStones(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          amount = _input.ReadIntZ();
          break;
        case 2:
          harvestTime = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(amount != 0) {
        _output.WriteZ(1u, amount);
      }

      if(harvestTime != 0L) {
        _output.WriteZ(2u, harvestTime);
      }
    }
  }
}
