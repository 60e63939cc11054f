using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One alliance's side of a war: its bases, its points and its players' progress */
public class WarProgressItemTO : ValvivexItem {

    // Field number:   1
    [DefaultValue((object)null)]
    public AllianceTO alliance;

    // Field number:   2
    [DefaultValue(0)]
    public int points;

    /** The alliance's bases in the order they are attacked */
    // Field number:   3
    public WarNodeTO[] nodes = new WarNodeTO[0];

    /** Progress of the alliance's players attacking the other side */
    // Field number:   4
    public WarPlayerProgressTO[] playerProgress = new WarPlayerProgressTO[0];


    /** Construct empty instance*/
    public WarProgressItemTO() : base(null) {}

    /** Construct instance with root pointer */
    public WarProgressItemTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
          break;
        case 2:
          points = _input.ReadIntZ();
          break;
        case 3:
          nodes = (WarNodeTO[])_input.ReadObjects(typeof(WarNodeTO));
          break;
        case 4:
          playerProgress = (WarPlayerProgressTO[])_input.ReadObjects(typeof(WarPlayerProgressTO));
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

      if(points != 0) {
        _output.WriteZ(2u, points);
      }

      if(nodes != null) {
        _output.Write(3u, nodes);
      }

      if(playerProgress != null) {
        _output.Write(4u, playerProgress);
      }
    }
  }
}
