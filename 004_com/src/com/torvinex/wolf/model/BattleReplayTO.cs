using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> What a battle needs to be played again: the attacker's troops and boosts, every input by tick, and the buildings left standing */
public class BattleReplayTO : ValvivexItem {

    // Field number:   1
    public PlayerInputTO[] inputs = new PlayerInputTO[0];

    // Field number:   2
    public BattleTroopTO[] troops = new BattleTroopTO[0];

    // Field number:   3
    public OwnedBoostTO[] boosts = new OwnedBoostTO[0];

    // Field number:   4
    public SurvivingBuildingTO[] survivingBuildings = new SurvivingBuildingTO[0];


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

    }
  }
}
