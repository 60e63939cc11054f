using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> The player's shield has changed */
public class ShieldChangeTO : ValvivexItem {

    /** Server time in milliseconds when the shield ends */
    // Field number:   1
    [DefaultValue(0L)]
    public long shieldExpiry;


    /** Construct empty instance*/
    public ShieldChangeTO() : base(null) {}

    /** Construct instance with root pointer */
    public ShieldChangeTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          shieldExpiry = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(shieldExpiry != 0L) {
        _output.WriteZ(1u, shieldExpiry);
      }
    }
  }
}
