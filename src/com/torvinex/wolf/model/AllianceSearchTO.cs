using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One alliance found by a search or listed on a leaderboard */
public class AllianceSearchTO : ValvivexItem {

    // Field number:   1
    public AllianceTO alliance;


    /** Construct empty instance*/
    public AllianceSearchTO() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceSearchTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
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
    }
  }
}
