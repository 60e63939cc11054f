using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> The player's alliance moved to another kingdom league */
public class AllianceLeagueChangeTO : ValvivexItem {

    // Field number:   1
    [DefaultValue(0)]
    public int previousLeague;

    // Field number:   2
    [DefaultValue(0)]
    public int newLeague;


    /** Construct empty instance*/
    public AllianceLeagueChangeTO() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceLeagueChangeTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          previousLeague = _input.ReadIntZ();
          break;
        case 2:
          newLeague = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(previousLeague != 0) {
        _output.WriteZ(1u, previousLeague);
      }

      if(newLeague != 0) {
        _output.WriteZ(2u, newLeague);
      }
    }
  }
}
