using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a StashReward request: the reward the player keeps in the inventory for later */
public class ReqStashReward : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string rewardId = string.Empty;


    /** Construct empty instance*/
    public ReqStashReward() : base(null) {}

    /** Construct instance with root pointer */
    public ReqStashReward(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          rewardId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(rewardId)) {
        _output.Write(1u, rewardId);
      }
    }
  }
}
