using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> Player settings and small state the client keeps on the server */
public class ProfileExtraTO : ValvivexItem {

    /** The squad last taken into battle */
    // Field number:   1
    public BattleSetupTO previousBattleSetup;

    // Field number:   2
    public OwnedBoostTO[] boosts = new OwnedBoostTO[0];

    /** Server time in milliseconds when the rate-the-game prompt was last dismissed */
    // Field number:   3
    [DefaultValue(0L)]
    public long rateGameDismissedTime;

    /** The player went to rate the game */
    // Field number:   4
    [DefaultValue(false)]
    public bool rateGameConfirmed;

    // Field number:   5
    [DefaultValue(0)]
    public int streakTotalHonor;

    // Field number:   6
    [DefaultValue(0)]
    public int nameChangesAvailable;


    /** Construct empty instance*/
    public ProfileExtraTO() : base(null) {}

    /** Construct instance with root pointer */
    public ProfileExtraTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          previousBattleSetup = (BattleSetupTO)_input.ReadObject(typeof(BattleSetupTO));
          break;
        case 2:
          boosts = (OwnedBoostTO[])_input.ReadObjects(typeof(OwnedBoostTO));
          break;
        case 3:
          rateGameDismissedTime = _input.ReadLongZ();
          break;
        case 4:
          rateGameConfirmed = _input.ReadBool();
          break;
        case 5:
          streakTotalHonor = _input.ReadIntZ();
          break;
        case 6:
          nameChangesAvailable = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(previousBattleSetup != null) {
        _output.Write(1u, previousBattleSetup);
      }

      if(boosts != null && boosts.Length > 0) {
        _output.Write(2u, boosts);
      }

      if(rateGameDismissedTime != 0L) {
        _output.WriteZ(3u, rateGameDismissedTime);
      }

      if(rateGameConfirmed) {
        _output.Write(4u, rateGameConfirmed);
      }

      if(streakTotalHonor != 0) {
        _output.WriteZ(5u, streakTotalHonor);
      }

      if(nameChangesAvailable != 0) {
        _output.WriteZ(6u, nameChangesAvailable);
      }
    }
  }
}
