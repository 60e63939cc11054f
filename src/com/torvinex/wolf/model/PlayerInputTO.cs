using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One input the player gave a battle, applied at the tick it names: a troop or boost deployed, a troop's technique, a camera move, or the end of the battle */
public class PlayerInputTO : ValvivexItem {

    public enum Type : int {
      Unknown = 0,
      DeployTroop = 1,
      DeployBoost = 2,
      UnitTechnique = 3,
      Camera = 4,
      Ended = 5,
    }


    /** What kind of input this is; the matching field below holds its details */
    // Field number:   1
    [DefaultValue(Type.Unknown)]
    public Type type = Type.Unknown;

    /** World tick at which the input is applied */
    // Field number:   2
    [DefaultValue(0u)]
    public uint tickNumber;

    // Field number:   3
    [DefaultValue(null)]
    public PlayerInputCameraTO camera;

    // Field number:   4
    [DefaultValue(null)]
    public PlayerInputDeployTroopTO deployTroop;

    // Field number:   5
    [DefaultValue(null)]
    public PlayerInputDeployBattleBoostTO deployBoost;

    // Field number:   6
    [DefaultValue(null)]
    public PlayerInputUnitTechniqueTO unitTechnique;


    /** Construct empty instance*/
    public PlayerInputTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerInputTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          type = (Type)_input.ReadUint();
          break;
        case 2:
          tickNumber = _input.ReadUint();
          break;
        case 3:
          camera = (PlayerInputCameraTO)_input.ReadObject(typeof(PlayerInputCameraTO));
          break;
        case 4:
          deployTroop = (PlayerInputDeployTroopTO)_input.ReadObject(typeof(PlayerInputDeployTroopTO));
          break;
        case 5:
          deployBoost = (PlayerInputDeployBattleBoostTO)_input.ReadObject(typeof(PlayerInputDeployBattleBoostTO));
          break;
        case 6:
          unitTechnique = (PlayerInputUnitTechniqueTO)_input.ReadObject(typeof(PlayerInputUnitTechniqueTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(type != Type.Unknown) {
        _output.Write(1u, (uint)type);
      }

      if(tickNumber != 0u) {
        _output.Write(2u, tickNumber);
      }

      if(camera != null) {
        _output.Write(3u, camera);
      }

      if(deployTroop != null) {
        _output.Write(4u, deployTroop);
      }

      if(deployBoost != null) {
        _output.Write(5u, deployBoost);
      }

      if(unitTechnique != null) {
        _output.Write(6u, unitTechnique);
      }

    }
  }
}
