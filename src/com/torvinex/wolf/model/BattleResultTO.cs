/*
 * Carries one battle's outcome as a message that ValvivexItem reads and writes field by field.
 * ReadKey receives one field number at a time and stores the value decoded for it, skipping
 * numbers it does not know. Write emits only fields that differ from their defaults, in
 * field-number order. Fields absent from the input are never assigned, so they keep their
 * initializers, and a write followed by a read turns a null string into string.Empty and a null
 * array into an empty one. Field numbers and value kinds must stay paired between the two methods.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The outcome of a battle: who fought, who won, what was raided and earned, and the replay */
public class BattleResultTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string battleId = string.Empty;

    // Field number:   2
    [DefaultValue(BattleType.BTUnknown)]
    public BattleType type = BattleType.BTUnknown;

    /** Server time in milliseconds when the battle ended */
    // Field number:   3
    [DefaultValue(0UL)]
    public ulong timestamp;

    // Field number:   4
    [DefaultValue("")]
    public string attackerClide = string.Empty;

    // Field number:   5
    [DefaultValue("")]
    public string attackerName = string.Empty;

    // Field number:   6
    [DefaultValue("")]
    public string attackerFaction = string.Empty;

    // Field number:   7
    [DefaultValue(null)]
    public AllianceTO attackerAlliance;

    // Field number:   8
    public string[] attackerPerkIds = new string[0];

    // Field number:   9
    [DefaultValue(0)]
    public int attackerHonourChange;

    // Field number:   10
    [DefaultValue("")]
    public string defenderClide = string.Empty;

    // Field number:   11
    [DefaultValue("")]
    public string defenderName = string.Empty;

    // Field number:   12
    [DefaultValue("")]
    public string defenderFaction = string.Empty;

    // Field number:   13
    [DefaultValue(null)]
    public AllianceTO defenderAlliance;

    // Field number:   14
    public string[] defenderPerkIds = new string[0];

    // Field number:   15
    [DefaultValue(0)]
    public int defenderHonourChange;

    // Field number:   16
    [DefaultValue(false)]
    public bool attackerWon;

    /** Share of the castle health lost, 0 to 1 */
    // Field number:   17
    [DefaultValue(0f)]
    public float castleDestruction;

    // Field number:   18
    [DefaultValue(null)]
    public BattleReplayTO replay;

    // Field number:   19
    [DefaultValue(null)]
    public RaidableTO raidable;

    // Field number:   20
    [DefaultValue(null)]
    public RaidedTO raided;

    // Field number:   21
    public TroopExperienceEarnedTO[] troopsExperienceEarned = new TroopExperienceEarnedTO[0];

    // Field number:   22
    [DefaultValue("")]
    public string campaignId = string.Empty;

    // Field number:   23
    [DefaultValue("")]
    public string contestNodeId = string.Empty;

    // Field number:   24
    [DefaultValue("")]
    public string battleZoneId = string.Empty;

    /** Share of the defence destroyed, in percent */
    // Field number:   25
    [DefaultValue(0)]
    public int destruction;


    /** Construct empty instance*/
    public BattleResultTO() : base(null) {}

    /** Construct instance with root pointer */
    public BattleResultTO(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Called once per field found in the input, and fields may arrive in any order; a key that
    /// occurs twice leaves the later value, because every case assigns rather than merges.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          battleId = _input.ReadString();
          break;
        case 2:
          // The raw uint is cast without a range check, so a number the enum does not declare is
          // stored as is rather than rejected.
          type = (BattleType)_input.ReadUint();
          break;
        case 3:
          timestamp = _input.ReadUlong();
          break;
        case 4:
          attackerClide = _input.ReadString();
          break;
        case 5:
          attackerName = _input.ReadString();
          break;
        case 6:
          attackerFaction = _input.ReadString();
          break;
        case 7:
          attackerAlliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
          break;
        case 8:
          attackerPerkIds = _input.ReadStrings();
          break;
        case 9:
          // Signed values use ReadIntZ here and WriteZ in Write; the two must be changed together
          // for fields 9, 15 and 25.
          attackerHonourChange = _input.ReadIntZ();
          break;
        case 10:
          defenderClide = _input.ReadString();
          break;
        case 11:
          defenderName = _input.ReadString();
          break;
        case 12:
          defenderFaction = _input.ReadString();
          break;
        case 13:
          defenderAlliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
          break;
        case 14:
          defenderPerkIds = _input.ReadStrings();
          break;
        case 15:
          defenderHonourChange = _input.ReadIntZ();
          break;
        case 16:
          attackerWon = _input.ReadBool();
          break;
        case 17:
          castleDestruction = _input.ReadFloat();
          break;
        case 18:
          replay = (BattleReplayTO)_input.ReadObject(typeof(BattleReplayTO));
          break;
        case 19:
          raidable = (RaidableTO)_input.ReadObject(typeof(RaidableTO));
          break;
        case 20:
          raided = (RaidedTO)_input.ReadObject(typeof(RaidedTO));
          break;
        case 21:
          // The array from ReadObjects replaces the field outright; if key 21 is missing, the
          // empty array from the initializer stays.
          troopsExperienceEarned = (TroopExperienceEarnedTO[])_input.ReadObjects(typeof(TroopExperienceEarnedTO));
          break;
        case 22:
          campaignId = _input.ReadString();
          break;
        case 23:
          contestNodeId = _input.ReadString();
          break;
        case 24:
          battleZoneId = _input.ReadString();
          break;
        case 25:
          destruction = _input.ReadIntZ();
          break;
        // Unknown field numbers are skipped instead of failing, so input carrying fields this
        // class does not declare still decodes.
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Each field is written only when it differs from its default, so a fully default instance
    /// produces no fields at all; reading that back yields the same defaults.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(battleId)) {
        _output.Write(1u, battleId);
      }

      // BTUnknown counts as the default and is left out; the reader restores it through the field
      // initializer.
      if(type != BattleType.BTUnknown) {
        _output.Write(2u, (uint)type);
      }

      if(timestamp != 0UL) {
        _output.Write(3u, timestamp);
      }

      if(!string.IsNullOrEmpty(attackerClide)) {
        _output.Write(4u, attackerClide);
      }

      if(!string.IsNullOrEmpty(attackerName)) {
        _output.Write(5u, attackerName);
      }

      if(!string.IsNullOrEmpty(attackerFaction)) {
        _output.Write(6u, attackerFaction);
      }

      // A nested object is written whole when present; a null alliance is omitted and reads back
      // as null, since the field has no initializer.
      if(attackerAlliance != null) {
        _output.Write(7u, attackerAlliance);
      }

      // Null and empty arrays are both omitted, which is why a null perk list reads back as an
      // empty array.
      if(attackerPerkIds != null && attackerPerkIds.Length > 0) {
        _output.Write(8u, attackerPerkIds);
      }

      if(attackerHonourChange != 0) {
        _output.WriteZ(9u, attackerHonourChange);
      }

      if(!string.IsNullOrEmpty(defenderClide)) {
        _output.Write(10u, defenderClide);
      }

      if(!string.IsNullOrEmpty(defenderName)) {
        _output.Write(11u, defenderName);
      }

      if(!string.IsNullOrEmpty(defenderFaction)) {
        _output.Write(12u, defenderFaction);
      }

      if(defenderAlliance != null) {
        _output.Write(13u, defenderAlliance);
      }

      if(defenderPerkIds != null && defenderPerkIds.Length > 0) {
        _output.Write(14u, defenderPerkIds);
      }

      if(defenderHonourChange != 0) {
        _output.WriteZ(15u, defenderHonourChange);
      }

      // Only true is written, so a loss is signalled by field 16 being absent.
      if(attackerWon) {
        _output.Write(16u, attackerWon);
      }

      // A negative zero compares equal to 0f and is left out, whereas NaN compares unequal and is
      // written.
      if(castleDestruction != 0f) {
        _output.Write(17u, castleDestruction);
      }

      if(replay != null) {
        _output.Write(18u, replay);
      }

      if(raidable != null) {
        _output.Write(19u, raidable);
      }

      if(raided != null) {
        _output.Write(20u, raided);
      }

      if(troopsExperienceEarned != null && troopsExperienceEarned.Length > 0) {
        _output.Write(21u, troopsExperienceEarned);
      }

      if(!string.IsNullOrEmpty(campaignId)) {
        _output.Write(22u, campaignId);
      }

      if(!string.IsNullOrEmpty(contestNodeId)) {
        _output.Write(23u, contestNodeId);
      }

      if(!string.IsNullOrEmpty(battleZoneId)) {
        _output.Write(24u, battleZoneId);
      }

      // A zero destruction is omitted like the other numbers, and values outside 0 to 100 are
      // written unchecked.
      if(destruction != 0) {
        _output.WriteZ(25u, destruction);
      }

    }
  }
}
