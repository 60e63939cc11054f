using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> Where the camera moved to, and over how many ticks; a tick count of 1 is a snap */
public class PlayerInputCameraTO : ValvivexItem {

    // Field number:   1
    [DefaultValue(0f)]
    public float x;

    // Field number:   2
    [DefaultValue(0f)]
    public float y;

    /** Camera height */
    // Field number:   3
    [DefaultValue(0f)]
    public float fov;

    // Field number:   4
    [DefaultValue(0u)]
    public uint tickCount;


    /** Construct empty instance*/
    public PlayerInputCameraTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerInputCameraTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          x = _input.ReadFloat();
          break;
        case 2:
          y = _input.ReadFloat();
          break;
        case 3:
          fov = _input.ReadFloat();
          break;
        case 4:
          tickCount = _input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(x != 0f) {
        _output.Write(1u, x);
      }

      if(y != 0f) {
        _output.Write(2u, y);
      }

      if(fov != 0f) {
        _output.Write(3u, fov);
      }

      if(tickCount != 0u) {
        _output.Write(4u, tickCount);
      }

    }
  }
}
