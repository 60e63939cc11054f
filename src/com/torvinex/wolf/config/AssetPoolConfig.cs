/*
 * Stores two asset pool sizes, one for high detail and one for low, under an id, and converts them
 * to and from a numbered-key binary stream. Unknown keys are skipped on read. On write, zero sizes
 * and an empty id are left out, so they read back as their initializers.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <b>Config</b> Config handling asset pool sizes*/
//Indices: 1
public class AssetPoolConfig : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   2
    [DefaultValue(0)]
    public int sizeHighLOD;

    // Field number:   3
    [DefaultValue(0)]
    public int sizeLowLOD;

  // Field number:1000
  public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    /** Construct empty instance*/
    public AssetPoolConfig() : base(null) {}

    /** Construct instance with root pointer */
    public AssetPoolConfig(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          sizeHighLOD = _input.ReadIntZ();
          break;
        case 3:
          sizeLowLOD = _input.ReadIntZ();
          break;
        case 1000:
          extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(id)) {
        _output.Write(1u, id);
      }

      // Sizes are signed ints, read with ReadIntZ and written with WriteZ; the two must stay
      // paired.
      if(sizeHighLOD != 0) {
        _output.WriteZ(2u, sizeHighLOD);
      }

      if(sizeLowLOD != 0) {
        _output.WriteZ(3u, sizeLowLOD);
      }

      if(extensions != null) {
        _output.Write(1000u, extensions);
      }
    }
  }
}
