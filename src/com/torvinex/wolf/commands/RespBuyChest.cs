using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a BuyChest request: what the chest held */
public class RespBuyChest : ValvivexItem {

    /** The prize, with what the chest could have held */
    // Field number:   1
    [DefaultValue((object)null)]
    public RewardTO reward;


    /** Construct empty instance*/
    public RespBuyChest() : base(null) {}

    /** Construct instance with root pointer */
    public RespBuyChest(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          reward = (RewardTO)_input.ReadObject(typeof(RewardTO));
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
    }
  }
}
