using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> A reward the server has given the player: what it holds and whether it was claimed or stashed */
public class RewardTO : ValvivexItem {

    /** Server id of the reward; a claim or stash names it */
    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   2
    public BaseReward rewardTemplate;

    /** The reward was already given (claimed or stashed) */
    // Field number:   3
    [DefaultValue(false)]
    public bool claimed;

    /** For a chest: what it could have held */
    // Field number:   4
    public BaseReward[] possibleRewards = new BaseReward[0];

    /** For a chest won on the PvP map: where it was won */
    // Field number:   5
    [DefaultValue("")]
    public string pvpMapLocation = string.Empty;


    /** Construct empty instance*/
    public RewardTO() : base(null) {}

    /** Construct instance with root pointer */
    public RewardTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          rewardTemplate = BaseReward.ReadAndCreate(_input);
          break;
        case 3:
          claimed = _input.ReadBool();
          break;
        case 4:
          possibleRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
          break;
        case 5:
          pvpMapLocation = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(id)) {
        _output.Write(1u, id);
      }

      if(rewardTemplate != null) {
        _output.Write(2u, rewardTemplate);
      }

      if(claimed) {
        _output.Write(3u, claimed);
      }

      if(possibleRewards != null && possibleRewards.Length > 0) {
        _output.Write(4u, possibleRewards);
      }

      if(!string.IsNullOrEmpty(pvpMapLocation)) {
        _output.Write(5u, pvpMapLocation);
      }
    }
  }
}
