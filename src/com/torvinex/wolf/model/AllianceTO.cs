using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> An alliance as the server describes it: its name, flag, settings and standing */
public class AllianceTO : ValvivexItem {

    /** Who may join: anybody at once, those the alliance approves, or nobody */
    public enum AllianceType : int {
      Open = 0,
      ByRequest = 1,
      Closed = 2,
    }

    /** The alliance's id */
    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string name = string.Empty;

    /** Id under which the alliance's name is registered; recommendations name the alliance by it, and it is the same as id */
    // Field number:   3
    [DefaultValue("")]
    public string nameId = string.Empty;

    // Field number:   4
    public AllianceFlag flag;

    /** Honour of the alliance, the sum of its members' honour */
    // Field number:   5
    [DefaultValue(0)]
    public int honor;

    // Field number:   6
    [DefaultValue(0)]
    public int membersCount;

    // Field number:   7
    [DefaultValue(VerificationType.NotVerified)]
    public VerificationType verification;

    // Field number:   8
    [DefaultValue(AllianceType.Open)]
    public AllianceType type;

    // Field number:   9
    [DefaultValue("")]
    public string motto = string.Empty;

    /** Message of the day, shown in the alliance chat */
    // Field number:  10
    [DefaultValue("")]
    public string motd = string.Empty;

    /** Server time in milliseconds when the message of the day was posted */
    // Field number:  11
    [DefaultValue(0L)]
    public long motdDate;

    // Field number:  12
    [DefaultValue(0)]
    public int level;

    /** The kingdom league the alliance plays in */
    // Field number:  13
    [DefaultValue(0)]
    public int leagueLevel;

    // Field number:  14
    [DefaultValue(0)]
    public int warsWon;

    /** Wars won in a row */
    // Field number:  15
    [DefaultValue(0)]
    public int warStreak;

    // Field number:  16
    [DefaultValue(0)]
    public int warBestStreak;

    /** Id of the faction config of the alliance; only players of that faction may join */
    // Field number:  17
    [DefaultValue("")]
    public string faction = string.Empty;

    /** Ids of the perks the alliance holds from its completed projects */
    // Field number:  18
    public string[] perkIds = new string[0];


    /** Construct empty instance*/
    public AllianceTO() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          name = _input.ReadString();
          break;
        case 3:
          nameId = _input.ReadString();
          break;
        case 4:
          flag = (AllianceFlag)_input.ReadObject(typeof(AllianceFlag));
          break;
        case 5:
          honor = _input.ReadIntZ();
          break;
        case 6:
          membersCount = _input.ReadIntZ();
          break;
        case 7:
          verification = (VerificationType)_input.ReadUint();
          break;
        case 8:
          type = (AllianceType)_input.ReadUint();
          break;
        case 9:
          motto = _input.ReadString();
          break;
        case 10:
          motd = _input.ReadString();
          break;
        case 11:
          motdDate = _input.ReadLongZ();
          break;
        case 12:
          level = _input.ReadIntZ();
          break;
        case 13:
          leagueLevel = _input.ReadIntZ();
          break;
        case 14:
          warsWon = _input.ReadIntZ();
          break;
        case 15:
          warStreak = _input.ReadIntZ();
          break;
        case 16:
          warBestStreak = _input.ReadIntZ();
          break;
        case 17:
          faction = _input.ReadString();
          break;
        case 18:
          perkIds = _input.ReadStrings();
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

      if(!string.IsNullOrEmpty(name)) {
        _output.Write(2u, name);
      }

      if(!string.IsNullOrEmpty(nameId)) {
        _output.Write(3u, nameId);
      }

      if(flag != null) {
        _output.Write(4u, flag);
      }

      if(honor != 0) {
        _output.WriteZ(5u, honor);
      }

      if(membersCount != 0) {
        _output.WriteZ(6u, membersCount);
      }

      if((int)verification != 0) {
        _output.Write(7u, (uint)verification);
      }

      if((int)type != 0) {
        _output.Write(8u, (uint)type);
      }

      if(!string.IsNullOrEmpty(motto)) {
        _output.Write(9u, motto);
      }

      if(!string.IsNullOrEmpty(motd)) {
        _output.Write(10u, motd);
      }

      if(motdDate != 0L) {
        _output.WriteZ(11u, motdDate);
      }

      if(level != 0) {
        _output.WriteZ(12u, level);
      }

      if(leagueLevel != 0) {
        _output.WriteZ(13u, leagueLevel);
      }

      if(warsWon != 0) {
        _output.WriteZ(14u, warsWon);
      }

      if(warStreak != 0) {
        _output.WriteZ(15u, warStreak);
      }

      if(warBestStreak != 0) {
        _output.WriteZ(16u, warBestStreak);
      }

      if(!string.IsNullOrEmpty(faction)) {
        _output.Write(17u, faction);
      }

      if(perkIds != null && perkIds.Length > 0) {
        _output.Write(18u, perkIds);
      }
    }
  }
}
