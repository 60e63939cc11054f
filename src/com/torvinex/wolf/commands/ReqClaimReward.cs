using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ClaimReward request: the reward the player takes now */
public class ReqClaimReward : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string rewardId = string.Empty;


    /** Construct empty instance*/
    public ReqClaimReward() : base(null) {}

    /** Construct instance with root pointer */
    public ReqClaimReward(ValvivexRoot root) : base(root) {}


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
