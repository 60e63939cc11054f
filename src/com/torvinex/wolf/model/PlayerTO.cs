using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A player as the server stores it: profile, home layout, troops, inventory and progress */
public class PlayerTO : ValvivexItem {

    // Field number:   1
    public ProfileTO profile;

    /** The home base: its buildings and where they stand */
    // Field number:   2
    public VillageLayout villageLayout;

    // Field number:   3
    public TroopLevelsTO troopLevels;

    // Field number:   4
    public InventoryCollectionTO inventory;

    /** Campaign groups the player has played in */
    // Field number:   5
    public PlayedCampaignGroupTO[] campaignGroups = new PlayedCampaignGroupTO[0];

    // Field number:   6
    public ProfileExtraTO profileExtra;

    // Field number:   7
    public SnsPreferenceTO snsPreference;

    /** Ids of the tutorial gifts already claimed */
    // Field number:   8
    public string[] claimedTutorialGiftIds = new string[0];

    // Field number:   9
    public PlayerStatTO[] stats = new PlayerStatTO[0];

    /** The player's alliance; left out when the player is in none */
    // Field number:  10
    public AllianceTO alliance;

    /** Id of the alliance role the player holds */
    // Field number:  11
    [DefaultValue("")]
    public string allianceRole = string.Empty;

    /** The player's request to join an alliance, while it waits or once answered */
    // Field number:  12
    public AllianceMembershipRequestTO membershipRequest;

    /** The quests the player has completed and claimed */
    // Field number:  20
    public com.torvinex.wolf.commands.CompletedQuestTO[] completedQuests = new com.torvinex.wolf.commands.CompletedQuestTO[0];

    /** The perks the player holds (from the alliance's completed projects) */
    // Field number:  21
    public string[] perkIds = new string[0];

    /** The player's offer timelines */
    // Field number:  22
    public TimelineStatusTO[] timelines = new TimelineStatusTO[0];

    /** When the player last bought each scheduled shop item: the item id and the server time in ms */
    // Field number:  23
    public PlayerStatTO[] scheduledItems = new PlayerStatTO[0];


    /** Construct empty instance*/
    public PlayerTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          profile = (ProfileTO)_input.ReadObject(typeof(ProfileTO));
          break;
        case 2:
          villageLayout = (VillageLayout)_input.ReadObject(typeof(VillageLayout));
          break;
        case 3:
          troopLevels = (TroopLevelsTO)_input.ReadObject(typeof(TroopLevelsTO));
          break;
        case 4:
          inventory = (InventoryCollectionTO)_input.ReadObject(typeof(InventoryCollectionTO));
          break;
        case 5:
          campaignGroups = (PlayedCampaignGroupTO[])_input.ReadObjects(typeof(PlayedCampaignGroupTO));
          break;
        case 6:
          profileExtra = (ProfileExtraTO)_input.ReadObject(typeof(ProfileExtraTO));
          break;
        case 7:
          snsPreference = (SnsPreferenceTO)_input.ReadObject(typeof(SnsPreferenceTO));
          break;
        case 8:
          claimedTutorialGiftIds = _input.ReadStrings();
          break;
        case 9:
          stats = (PlayerStatTO[])_input.ReadObjects(typeof(PlayerStatTO));
          break;
        case 10:
          alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
          break;
        case 11:
          allianceRole = _input.ReadString();
          break;
        case 12:
          membershipRequest = (AllianceMembershipRequestTO)_input.ReadObject(typeof(AllianceMembershipRequestTO));
          break;
        case 20:
          completedQuests = (com.torvinex.wolf.commands.CompletedQuestTO[])_input.ReadObjects(typeof(com.torvinex.wolf.commands.CompletedQuestTO));
          break;
        case 21:
          perkIds = _input.ReadStrings();
          break;
        case 22:
          timelines = (TimelineStatusTO[])_input.ReadObjects(typeof(TimelineStatusTO));
          break;
        case 23:
          scheduledItems = (PlayerStatTO[])_input.ReadObjects(typeof(PlayerStatTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(profile != null) {
        _output.Write(1u, profile);
      }

      if(villageLayout != null) {
        _output.Write(2u, villageLayout);
      }

      if(troopLevels != null) {
        _output.Write(3u, troopLevels);
      }

      if(inventory != null) {
        _output.Write(4u, inventory);
      }

      if(campaignGroups != null && campaignGroups.Length > 0) {
        _output.Write(5u, campaignGroups);
      }

      if(profileExtra != null) {
        _output.Write(6u, profileExtra);
      }

      if(snsPreference != null) {
        _output.Write(7u, snsPreference);
      }

      if(claimedTutorialGiftIds != null && claimedTutorialGiftIds.Length > 0) {
        _output.Write(8u, claimedTutorialGiftIds);
      }

      if(stats != null && stats.Length > 0) {
        _output.Write(9u, stats);
      }

      if(alliance != null) {
        _output.Write(10u, alliance);
      }

      if(!string.IsNullOrEmpty(allianceRole)) {
        _output.Write(11u, allianceRole);
      }

      if(membershipRequest != null) {
        _output.Write(12u, membershipRequest);
      }

      if(completedQuests != null && completedQuests.Length > 0) {
        _output.Write(20u, completedQuests);
      }

      if(perkIds != null && perkIds.Length > 0) {
        _output.Write(21u, perkIds);
      }

      if(timelines != null && timelines.Length > 0) {
        _output.Write(22u, timelines);
      }

      if(scheduledItems != null && scheduledItems.Length > 0) {
        _output.Write(23u, scheduledItems);
      }
    }
  }
}
