using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One player's standing in a personal tournament */
public class PTProgressItemTO : ValvivexItem {

    // Field number:   1
    [DefaultValue((object)null)]
    public PlayerTO player;

    /** Tournament points; the standings are ordered by them */
    // Field number:   2
    [DefaultValue(0)]
    public int points;

    /** Fights that still count towards the score */
    // Field number:   3
    [DefaultValue(0)]
    public int fightsRemaining;


    /** Construct empty instance*/
    public PTProgressItemTO() : base(null) {}

    /** Construct instance with root pointer */
    public PTProgressItemTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
          break;
        case 2:
          points = _input.ReadIntZ();
          break;
        case 3:
          fightsRemaining = _input.ReadIntZ();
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

      if(points != 0) {
        _output.WriteZ(2u, points);
      }

      if(fightsRemaining != 0) {
        _output.WriteZ(3u, fightsRemaining);
      }
    }
  }
}
