using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ConsumeInventory request */
public class ReqConsumeInventory : ValvivexItem {

    // Field number:   1
    [DefaultValue((object)null)]
    public BaseReward reward;

    /** What applying the reward gave, as the client worked it out */
    // Field number:   2
    [DefaultValue((object)null)]
    public RewardTO data;


    /** Construct empty instance*/
    public ReqConsumeInventory() : base(null) {}

    /** Construct instance with root pointer */
    public ReqConsumeInventory(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          // The reward is made as the subclass its fields name.
          reward = BaseReward.ReadAndCreate(_input);
          break;
        case 2:
          data = (RewardTO)_input.ReadObject(typeof(RewardTO));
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

      if(data != null) {
        _output.Write(2u, data);
      }
    }
  }
}
