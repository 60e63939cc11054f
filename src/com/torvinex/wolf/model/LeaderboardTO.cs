/*
 * Carries one leaderboard page between the wire and memory: ReadKey assigns each numbered field as
 * it arrives, and Write emits only the fields that differ from their defaults. A zero type or
 * offset and a null or empty list are never written, so a reader keeps the initial values for
 * them. A null list therefore comes back as an empty array.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One page of a leaderboard: alliances or players, best first */
public class LeaderboardTO : ValvivexItem {

    // Field number:   1
    [DefaultValue(LeaderboardType.UnknownLeaderboard)]
    public LeaderboardType type;

    /** Rank of the first item, counted from 0 */
    // Field number:   2
    [DefaultValue(0)]
    public int offset;

    // Field number:   3
    public AllianceSearchTO[] allianceItems = new AllianceSearchTO[0];

    // Field number:   4
    public PlayerLeaderBoardItemTO[] playerItems = new PlayerLeaderBoardItemTO[0];


    /** Construct empty instance*/
    public LeaderboardTO() : base(null) {}

    /** Construct instance with root pointer */
    public LeaderboardTO(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Keys with no case here are skipped, so a message carrying newer field numbers still reads. A
    /// repeated key replaces the value read before it.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          type = (LeaderboardType)_input.ReadUint();
          break;
        case 2:
          offset = _input.ReadIntZ();
          break;
        case 3:
          allianceItems = (AllianceSearchTO[])_input.ReadObjects(typeof(AllianceSearchTO));
          break;
        case 4:
          playerItems = (PlayerLeaderBoardItemTO[])_input.ReadObjects(typeof(PlayerLeaderBoardItemTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if((int)type != 0) {
        _output.Write(1u, (uint)type);
      }

      if(offset != 0) {
        _output.WriteZ(2u, offset);
      }

      if(allianceItems != null && allianceItems.Length > 0) {
        _output.Write(3u, allianceItems);
      }

      if(playerItems != null && playerItems.Length > 0) {
        _output.Write(4u, playerItems);
      }
    }
  }
}
