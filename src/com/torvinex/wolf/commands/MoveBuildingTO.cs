/*
 * Holds a building id and the tile it moves to, carried as numbered fields 1 to 3. ReadKey fills
 * the fields from tagged input, and Write emits them for the other side to read back the same way.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> A building moved to a new tile */
public class MoveBuildingTO : ValvivexItem {

    // Field number:   1
    [DefaultValue(0)]
    public int buildingId;

    // Field number:   2
    [DefaultValue(0)]
    public int x;

    // Field number:   3
    [DefaultValue(0)]
    public int y;


    /** Construct empty instance*/
    public MoveBuildingTO() : base(null) {}

    /** Construct instance with root pointer */
    public MoveBuildingTO(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Each key sets one field, and an unrecognised key is skipped rather than failing the read;
    /// the Z read calls pair with the WriteZ calls in Write.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadIntZ();
          break;
        case 2:
          x = _input.ReadIntZ();
          break;
        case 3:
          y = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// A zero field is left out, and since every field starts at 0 the reader gets the same value
    /// back: a move to x 0, y 5 writes only keys 1 and 3.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(buildingId != 0) {
        _output.WriteZ(1u, buildingId);
      }

      if(x != 0) {
        _output.WriteZ(2u, x);
      }

      if(y != 0) {
        _output.WriteZ(3u, y);
      }
    }
  }
}
