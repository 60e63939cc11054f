using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> The player's faction, so its asset bundles can load during the sync */
public class RespPreSync : ValvivexItem {

    /** The id of the faction; empty before the player has chosen one */
    // Field number:   1
    [DefaultValue("")]
    public string faction = string.Empty;


    /** Construct empty instance*/
    public RespPreSync() : base(null) {}

    /** Construct instance with root pointer */
    public RespPreSync(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          faction = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(faction)) {
        _output.Write(1u, faction);
      }
    }
  }
}
