using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One player's row on a player leaderboard */
public class PlayerLeaderBoardItemTO : ValvivexItem {

    // Field number:   1
    [DefaultValue((object)null)]
    public PlayerTO player;

    /** One-based place on the board */
    // Field number:   2
    [DefaultValue(0)]
    public int rank;

    /** The score the board is ordered by */
    // Field number:   3
    [DefaultValue(0L)]
    public long value;


    /** Construct empty instance*/
    public PlayerLeaderBoardItemTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerLeaderBoardItemTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
          break;
        case 2:
          rank = _input.ReadIntZ();
          break;
        case 3:
          value = _input.ReadLongZ();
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

      if(rank != 0) {
        _output.WriteZ(2u, rank);
      }

      if(value != 0L) {
        _output.WriteZ(3u, value);
      }
    }
  }
}
