using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> How the server's matchmaking came to pick an opponent; the client carries it with the battle */
public class MatchMakingPickStats : ValvivexItem {


    /** Construct empty instance*/
    public MatchMakingPickStats() : base(null) {}

    /** Construct instance with root pointer */
    public MatchMakingPickStats(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
    }
  }
}
