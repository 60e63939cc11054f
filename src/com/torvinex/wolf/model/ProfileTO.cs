using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The player's name, faction, level and resources */
public class ProfileTO : ValvivexItem {

    /** The player's id */
    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string name = string.Empty;

    /** Language key of a generated name, used while the player has not named the base */
    // Field number:   3
    [DefaultValue("")]
    public string nameId = string.Empty;

    /** Id of the chosen faction config; empty before the faction is chosen */
    // Field number:   4
    [DefaultValue("")]
    public string faction = string.Empty;

    /** Player experience; the level follows from it */
    // Field number:   5
    [DefaultValue(0)]
    public int xp;

    /** The tutorial variant the player was put in */
    // Field number:   6
    [DefaultValue(0)]
    public int tutorialGroup;

    /** Ids of the player switches that are on */
    // Field number:   7
    public string[] switches = new string[0];

    // Field number:   8
    public PersonalFlag flag;

    // Field number:   9
    public Resource[] resources = new Resource[0];

    /** Server time in milliseconds when the account was made */
    // Field number:  10
    [DefaultValue(0L)]
    public long registrationTimestamp;

    /** A debug account; it gets the debug console */
    // Field number:  11
    [DefaultValue(false)]
    public bool debug;

    // Field number:  12
    [DefaultValue(false)]
    public bool female;

    /** Server time in milliseconds when the player's shield ends */
    // Field number:  13
    [DefaultValue(0L)]
    public long shieldExpiry;

    /** Server time in milliseconds when stones were last harvested */
    // Field number:  14
    [DefaultValue(0L)]
    public long stonesHarvestTime;

    /** Battles won in a row */
    // Field number:  15
    [DefaultValue(0)]
    public int battleStreak;

    /** The player's level, as the server worked it out from the experience */
    // Field number:  16
    [DefaultValue(0)]
    public int level;


    /** Construct empty instance*/
    public ProfileTO() : base(null) {}

    /** Construct instance with root pointer */
    public ProfileTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          clide = _input.ReadString();
          break;
        case 2:
          name = _input.ReadString();
          break;
        case 3:
          nameId = _input.ReadString();
          break;
        case 4:
          faction = _input.ReadString();
          break;
        case 5:
          xp = _input.ReadIntZ();
          break;
        case 6:
          tutorialGroup = _input.ReadIntZ();
          break;
        case 7:
          switches = _input.ReadStrings();
          break;
        case 8:
          flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
          break;
        case 9:
          resources = (Resource[])_input.ReadObjects(typeof(Resource));
          break;
        case 10:
          registrationTimestamp = _input.ReadLongZ();
          break;
        case 11:
          debug = _input.ReadBool();
          break;
        case 12:
          female = _input.ReadBool();
          break;
        case 13:
          shieldExpiry = _input.ReadLongZ();
          break;
        case 14:
          stonesHarvestTime = _input.ReadLongZ();
          break;
        case 15:
          battleStreak = _input.ReadIntZ();
          break;
        case 16:
          level = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(clide)) {
        _output.Write(1u, clide);
      }

      if(!string.IsNullOrEmpty(name)) {
        _output.Write(2u, name);
      }

      if(!string.IsNullOrEmpty(nameId)) {
        _output.Write(3u, nameId);
      }

      if(!string.IsNullOrEmpty(faction)) {
        _output.Write(4u, faction);
      }

      if(xp != 0) {
        _output.WriteZ(5u, xp);
      }

      if(tutorialGroup != 0) {
        _output.WriteZ(6u, tutorialGroup);
      }

      if(switches != null && switches.Length > 0) {
        _output.Write(7u, switches);
      }

      if(flag != null) {
        _output.Write(8u, flag);
      }

      if(resources != null && resources.Length > 0) {
        _output.Write(9u, resources);
      }

      if(registrationTimestamp != 0L) {
        _output.WriteZ(10u, registrationTimestamp);
      }

      if(debug) {
        _output.Write(11u, debug);
      }

      if(female) {
        _output.Write(12u, female);
      }

      if(shieldExpiry != 0L) {
        _output.WriteZ(13u, shieldExpiry);
      }

      if(stonesHarvestTime != 0L) {
        _output.WriteZ(14u, stonesHarvestTime);
      }

      if(battleStreak != 0) {
        _output.WriteZ(15u, battleStreak);
      }

      if(level != 0) {
        _output.WriteZ(16u, level);
      }
    }
  }
}
