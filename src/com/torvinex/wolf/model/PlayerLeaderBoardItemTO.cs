using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One player listed on a leaderboard */
public class PlayerLeaderBoardItemTO : ValvivexItem {

    // Field number:   1
    public PlayerTO player;


    /** Construct empty instance*/
    public PlayerLeaderBoardItemTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerLeaderBoardItemTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(player != null) {
        _output.Write(1u, player);
      }
    }
  }
}
