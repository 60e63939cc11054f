using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One kingdom league match between two alliances */
public class FixtureTO : ValvivexItem {

    /** Id of the first alliance */
    // Field number:   1
    [DefaultValue("")]
    public string participantId1 = string.Empty;

    /** Id of the second alliance */
    // Field number:   2
    [DefaultValue("")]
    public string participantId2 = string.Empty;

    // Field number:   3
    [DefaultValue(0)]
    public int score1;

    // Field number:   4
    [DefaultValue(0)]
    public int score2;


    /** Construct empty instance*/
    public FixtureTO() : base(null) {}

    /** Construct instance with root pointer */
    public FixtureTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          participantId1 = _input.ReadString();
          break;
        case 2:
          participantId2 = _input.ReadString();
          break;
        case 3:
          score1 = _input.ReadIntZ();
          break;
        case 4:
          score2 = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(participantId1)) {
        _output.Write(1u, participantId1);
      }

      if(!string.IsNullOrEmpty(participantId2)) {
        _output.Write(2u, participantId2);
      }

      if(score1 != 0) {
        _output.WriteZ(3u, score1);
      }

      if(score2 != 0) {
        _output.WriteZ(4u, score2);
      }
    }
  }
}
