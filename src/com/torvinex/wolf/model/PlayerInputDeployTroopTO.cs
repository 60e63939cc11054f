/*
 * Describes one troop deployment as a troop id, x and y floats and a technique level. ReadKey
 * reads these by number and skips unknown keys, and Write leaves out any value at its default.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A troop sent down by shuttle to a tile position */
public class PlayerInputDeployTroopTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;

    // Field number:   2
    [DefaultValue(0f)]
    public float x;

    // Field number:   3
    [DefaultValue(0f)]
    public float y;

    // Field number:   4
    [DefaultValue(0)]
    public int techniqueLevel;


    /** Construct empty instance*/
    public PlayerInputDeployTroopTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerInputDeployTroopTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopId = _input.ReadString();
          break;
        case 2:
          x = _input.ReadFloat();
          break;
        case 3:
          y = _input.ReadFloat();
          break;
        case 4:
          // Matches WriteZ in Write for field 4, the only signed integer here; the read and write
          // variants must change together.
          techniqueLevel = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(troopId)) {
        _output.Write(1u, troopId);
      }

      if(x != 0f) {
        _output.Write(2u, x);
      }

      // Zero coordinates are left out, so a deployment at the origin carries only the troop id
      // and, when set, the technique level.
      if(y != 0f) {
        _output.Write(3u, y);
      }

      if(techniqueLevel != 0) {
        _output.WriteZ(4u, techniqueLevel);
      }

    }
  }
}
