using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A deployed troop's technique aimed at a tile position */
public class PlayerInputUnitTechniqueTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;

    // Field number:   2
    [DefaultValue(0f)]
    public float x;

    // Field number:   3
    [DefaultValue(0f)]
    public float y;


    /** Construct empty instance*/
    public PlayerInputUnitTechniqueTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerInputUnitTechniqueTO(ValvivexRoot root) : base(root) {}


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

      if(y != 0f) {
        _output.Write(3u, y);
      }

    }
  }
}
