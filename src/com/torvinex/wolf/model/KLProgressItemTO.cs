using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One alliance's standing in a kingdom league */
public class KLProgressItemTO : ValvivexItem {

    // Field number:   1
    [DefaultValue((object)null)]
    public AllianceTO alliance;

    /** Fixtures won */
    // Field number:   2
    [DefaultValue(0)]
    public int wins;

    /** League points; the standings are ordered by them */
    // Field number:   3
    [DefaultValue(0)]
    public int points;

    /** Points won in all the league's raids */
    // Field number:   4
    [DefaultValue(0)]
    public int totalRaidPoints;


    /** Construct empty instance*/
    public KLProgressItemTO() : base(null) {}

    /** Construct instance with root pointer */
    public KLProgressItemTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
          break;
        case 2:
          wins = _input.ReadIntZ();
          break;
        case 3:
          points = _input.ReadIntZ();
          break;
        case 4:
          totalRaidPoints = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(alliance != null) {
        _output.Write(1u, alliance);
      }

      if(wins != 0) {
        _output.WriteZ(2u, wins);
      }

      if(points != 0) {
        _output.WriteZ(3u, points);
      }

      if(totalRaidPoints != 0) {
        _output.WriteZ(4u, totalRaidPoints);
      }
    }
  }
}
