using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> What a battle needs to be played again: the attacker's troops and boosts, every input by tick, the buildings left standing, and the engine and config versions it ran on */
public class BattleReplayTO : ValvivexItem {

    // Field number:   1
    public PlayerInputTO[] inputs = new PlayerInputTO[0];

    // Field number:   2
    public BattleTroopTO[] troops = new BattleTroopTO[0];

    // Field number:   3
    public OwnedBoostTO[] boosts = new OwnedBoostTO[0];

    // Field number:   4
    public SurvivingBuildingTO[] survivingBuildings = new SurvivingBuildingTO[0];

    /** Version of the battle simulation that recorded it; a replay plays only on the same one */
    // Field number:   5
    [DefaultValue(0)]
    public int engineVersion;

    /** Battle config version it was recorded with */
    // Field number:   6
    [DefaultValue(0)]
    public int configVersion;


    /** Construct empty instance*/
    public BattleReplayTO() : base(null) {}

    /** Construct instance with root pointer */
    public BattleReplayTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          inputs = (PlayerInputTO[])_input.ReadObjects(typeof(PlayerInputTO));
          break;
        case 2:
          troops = (BattleTroopTO[])_input.ReadObjects(typeof(BattleTroopTO));
          break;
        case 3:
          boosts = (OwnedBoostTO[])_input.ReadObjects(typeof(OwnedBoostTO));
          break;
        case 4:
          survivingBuildings = (SurvivingBuildingTO[])_input.ReadObjects(typeof(SurvivingBuildingTO));
          break;
        case 5:
          engineVersion = _input.ReadIntZ();
          break;
        case 6:
          configVersion = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(inputs != null && inputs.Length > 0) {
        _output.Write(1u, inputs);
      }

      if(troops != null && troops.Length > 0) {
        _output.Write(2u, troops);
      }

      if(boosts != null && boosts.Length > 0) {
        _output.Write(3u, boosts);
      }

      if(survivingBuildings != null && survivingBuildings.Length > 0) {
        _output.Write(4u, survivingBuildings);
      }

      if(engineVersion != 0) {
        _output.WriteZ(5u, engineVersion);
      }

      if(configVersion != 0) {
        _output.WriteZ(6u, configVersion);
      }

    }
  }
}
