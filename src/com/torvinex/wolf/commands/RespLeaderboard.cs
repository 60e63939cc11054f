using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a Leaderboard request */
public class RespLeaderboard : ValvivexItem {

    // Field number:   1
    public LeaderboardTO leaderboard;


    /** Construct empty instance*/
    public RespLeaderboard() : base(null) {}

    /** Construct instance with root pointer */
    public RespLeaderboard(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          leaderboard = (LeaderboardTO)_input.ReadObject(typeof(LeaderboardTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(leaderboard != null) {
        _output.Write(1u, leaderboard);
      }
    }
  }
}
