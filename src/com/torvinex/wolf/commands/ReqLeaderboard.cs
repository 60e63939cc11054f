using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a Leaderboard request: one page of a leaderboard */
public class ReqLeaderboard : ValvivexItem {

    // Field number:   1
    [DefaultValue(LeaderboardType.UnknownLeaderboard)]
    public LeaderboardType type;

    // Field number:   2
    [DefaultValue(0)]
    public int offset;

    // Field number:   3
    [DefaultValue(0)]
    public int count;


    /** Construct empty instance*/
    public ReqLeaderboard() : base(null) {}

    /** Construct instance with root pointer */
    public ReqLeaderboard(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          type = (LeaderboardType)_input.ReadUint();
          break;
        case 2:
          offset = _input.ReadIntZ();
          break;
        case 3:
          count = _input.ReadIntZ();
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

      if(count != 0) {
        _output.WriteZ(3u, count);
      }
    }
  }
}
