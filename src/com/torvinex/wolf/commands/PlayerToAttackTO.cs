using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> The base the server picked for an attack: its owner, layout and resources, what the battle wins or loses, and any progress already made in it */
public class PlayerToAttackTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string battleId = string.Empty;

    /** The defender, with the village layout */
    // Field number:   2
    [DefaultValue(null)]
    public PlayerTO player;

    /** Server time in milliseconds when the layout was taken */
    // Field number:   3
    [DefaultValue(0L)]
    public long villageSnapshotTimestamp;

    // Field number:   4
    public string[] defenderPerkIds = new string[0];

    // Field number:   5
    public string[] attackerPerkIds = new string[0];

    // Field number:   6
    [DefaultValue(null)]
    public MatchMakingPickStats pickStats;

    // Field number:   7
    [DefaultValue(null)]
    public RaidableTO raidable;

    // Field number:   8
    [DefaultValue(BattleType.BTUnknown)]
    public BattleType battleType = BattleType.BTUnknown;

    // Field number:   9
    public Resource[] winResources = new Resource[0];

    // Field number:   10
    public Resource[] lossResources = new Resource[0];

    /** The battle so far, when it is resumed */
    // Field number:   11
    [DefaultValue(null)]
    public BattleReplayTO progress;

    // Field number:   12
    public WorldTrigger[] triggers = new WorldTrigger[0];

    /** The campaign group of an unfinished campaign battle */
    // Field number:   13
    [DefaultValue("")]
    public string campaignGroupId = string.Empty;

    /** The campaign node of an unfinished campaign battle */
    // Field number:   14
    [DefaultValue("")]
    public string campaignNodeId = string.Empty;


    /** Construct empty instance*/
    public PlayerToAttackTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerToAttackTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          battleId = _input.ReadString();
          break;
        case 2:
          player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
          break;
        case 3:
          villageSnapshotTimestamp = _input.ReadLongZ();
          break;
        case 4:
          defenderPerkIds = _input.ReadStrings();
          break;
        case 5:
          attackerPerkIds = _input.ReadStrings();
          break;
        case 6:
          pickStats = (MatchMakingPickStats)_input.ReadObject(typeof(MatchMakingPickStats));
          break;
        case 7:
          raidable = (RaidableTO)_input.ReadObject(typeof(RaidableTO));
          break;
        case 8:
          battleType = (BattleType)_input.ReadUint();
          break;
        case 9:
          winResources = (Resource[])_input.ReadObjects(typeof(Resource));
          break;
        case 10:
          lossResources = (Resource[])_input.ReadObjects(typeof(Resource));
          break;
        case 11:
          progress = (BattleReplayTO)_input.ReadObject(typeof(BattleReplayTO));
          break;
        case 12:
          triggers = (WorldTrigger[])_input.ReadObjects(typeof(WorldTrigger));
          break;
        case 13:
          campaignGroupId = _input.ReadString();
          break;
        case 14:
          campaignNodeId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(battleId)) {
        _output.Write(1u, battleId);
      }

      if(player != null) {
        _output.Write(2u, player);
      }

      if(villageSnapshotTimestamp != 0L) {
        _output.WriteZ(3u, villageSnapshotTimestamp);
      }

      if(defenderPerkIds != null && defenderPerkIds.Length > 0) {
        _output.Write(4u, defenderPerkIds);
      }

      if(attackerPerkIds != null && attackerPerkIds.Length > 0) {
        _output.Write(5u, attackerPerkIds);
      }

      if(pickStats != null) {
        _output.Write(6u, pickStats);
      }

      if(raidable != null) {
        _output.Write(7u, raidable);
      }

      if(battleType != BattleType.BTUnknown) {
        _output.Write(8u, (uint)battleType);
      }

      if(winResources != null && winResources.Length > 0) {
        _output.Write(9u, winResources);
      }

      if(lossResources != null && lossResources.Length > 0) {
        _output.Write(10u, lossResources);
      }

      if(progress != null) {
        _output.Write(11u, progress);
      }

      if(triggers != null && triggers.Length > 0) {
        _output.Write(12u, triggers);
      }

      if(!string.IsNullOrEmpty(campaignGroupId)) {
        _output.Write(13u, campaignGroupId);
      }

      if(!string.IsNullOrEmpty(campaignNodeId)) {
        _output.Write(14u, campaignNodeId);
      }

    }
  }
}
