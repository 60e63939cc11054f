using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// The player's own profile. Online it is filled from the login sync; with mocked comms it is
/// loaded from the copy saved on this device, or made new when there is none, and saved back when
/// the session pauses or stops. A new profile has the default home base of the config, and the
/// config's first faction with its seeded troops.
/// </summary>
public class UserProfile : PlayerProfile
{
	public readonly UserInventory Inventory = new UserInventory();
	public readonly UserBoosts Boosts = new UserBoosts();
	public readonly UserCampaign Campaign = new UserCampaign();
	public readonly PlayerStats Stats = new PlayerStats();
	public readonly UserQuests Quests = new UserQuests();
	public readonly UserContests Contests = new UserContests();
	public readonly UserTimelines Timelines = new UserTimelines();
	public readonly UserScheduledItems ScheduledItems = new UserScheduledItems();
	public readonly UserRecords Records;

	public UserRoosters RoosterData { get; private set; }

	public SnsPreferenceTO snsPreferenceTO = new SnsPreferenceTO();
	public string[] ClaimedTutorialGiftIds = new string[0];

	public bool IsFemale;

	/// <summary>
	/// The player's request to join an alliance, while it waits for the alliance's answer or once
	/// answered; null when there is none.
	/// </summary>
	public AllianceMembershipRequestTO MembershipRequest;

	/// <summary>
	/// Whether the player's role lets the player change the alliance's flag.
	/// </summary>
	public bool CanChangeAllianceFlag()
	{
		return AllianceMembership != null && AllianceMembership.Role != null && AllianceMembership.Role.canChangeFlag;
	}

	/// <summary>
	/// The owner of the home base's entities (buildings, builders) in its world.
	/// </summary>
	public EntityOwner EntitiesOwner
	{
		get { return World == null ? null : World.DefensiveOwner; }
	}

	/// <summary>
	/// The profile is played with mocked comms; it lives on this device only.
	/// </summary>
	public bool IsMocked { get; private set; }

	public UserProfile()
	{
		Records = new UserRecords(this);
		RoosterData = new UserRoosters(null);
		// A capped resource holds what the home base's storages hold; the others have no cap.
		Resources.CapProvider = type => ConfigUtils.HasCap(type) && EntitiesOwner != null ? EntitiesOwner.GetStorageCap(type) : -1;
		// A switch set to be sent (a tutorial's end, ...) goes to the server, which keeps it with the profile.
		Info.SwitchSent += comms.SetSwitchCommand.CreateAndEnqueue;
		AddComponent(Inventory);
		AddComponent(Boosts);
		AddComponent(Campaign);
		AddComponent(Quests);
		Timelines.Updated += SendTimelines;
	}

	/// <summary>
	/// The signed-in player's profile, or null.
	/// </summary>
	public static UserProfile Current
	{
		get { return Session.HasProfile ? Session.Instance.Profile : null; }
	}

	public override void PopulateFromTO(PlayerTO to, bool createWorld = true, bool readOnly = false)
	{
		if (to == null) {
			return;
		}
		var profile = to.profile ?? new ProfileTO();
		IsFemale = profile.female;
		RoosterData = new UserRoosters(profile.clide);
		Records.PopulateFromTO(profile);
		Stats.PopulateFromTOs(to.stats);
		snsPreferenceTO = to.snsPreference ?? new SnsPreferenceTO();
		ClaimedTutorialGiftIds = to.claimedTutorialGiftIds ?? new string[0];
		MembershipRequest = to.membershipRequest;
		Timelines.PopulateFromTOs(to.timelines);
		ScheduledItems.PopulateFromTOs(to.scheduledItems);
		base.PopulateFromTO(to, createWorld, readOnly);
	}

	public override PlayerTO PopulateToTO()
	{
		var to = base.PopulateToTO();
		to.profile.female = IsFemale;
		Records.PopulateToTO(to.profile);
		to.stats = Stats.PopulateToTOs();
		to.snsPreference = snsPreferenceTO;
		to.claimedTutorialGiftIds = ClaimedTutorialGiftIds;
		to.membershipRequest = MembershipRequest;
		to.timelines = Timelines.PopulateToTOs();
		to.scheduledItems = ScheduledItems.PopulateToTOs();
		return to;
	}

	/// <summary>
	/// Fills the profile from the login sync and makes the home base's world.
	/// </summary>
	public void PopulateFromSync(RespSync sync)
	{
		PopulateFromTO(sync.player, true, false);
		Records.PopulateBattleLog(sync.recentDefences, sync.recentAttacks);
		Logger.InfoCh("comms", "Profile populated from sync: ", Clide, " ", Name);
	}

	/// <summary>
	/// Loads the profile saved on this device, or makes a new one, and makes its world. A prototype
	/// config replaces the troops and shuttles with its own (for trying out a squad).
	/// </summary>
	public void Load(bool mocked = false, PrototypeConfig proto = null)
	{
		IsMocked = mocked;
		var to = ReadSaved();
		if (to == null) {
			Logger.InfoCh("config", "No saved profile at ", SavePath, ", making a new one");
			to = CreateNew();
		} else {
			Logger.InfoCh("config", "Loaded saved profile from ", SavePath);
		}
		PopulateFromTO(to, true, false);
		if (proto != null) {
			Troops.PopulateFromPrototype(proto);
		}
	}

	/// <summary>
	/// Writes the profile to this device.
	/// </summary>
	public void Save()
	{
		try {
			var path = SavePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, PopulateToTO().ToBytes(16 * 1024));
			Logger.InfoCh("config", "Profile saved to ", path);
		} catch (Exception e) {
			Logger.WarnCh("config", "Failed to save profile: ", e.Message);
		}
	}

	/// <summary>
	/// Sends the kinds of notification the player has turned off (snsPreferenceTO) to the server,
	/// and schedules the local reminders again without them.
	/// </summary>
	public void SendDisabledNotifications()
	{
		comms.SetSnsPreferenceCommand.CreateAndEnqueue(snsPreferenceTO);
		if (Session.Exists) {
			Session.Instance.Reminders.Invalidate();
		}
	}

	/// <summary>
	/// Keeps the offer timelines with the profile on the server after each change; a profile not
	/// yet filled by the login sync (no clide) has no player to keep them for.
	/// </summary>
	void SendTimelines()
	{
		if (!string.IsNullOrEmpty(Clide)) {
			comms.SaveTimelinesCommand.CreateAndEnqueue(Timelines.PopulateToTOs());
		}
	}

	public override void SendPreviousBattleSetup()
	{
		base.SendPreviousBattleSetup();
		if (IsMocked || DeviceSettings.MockedComms) {
			Save();
		}
	}

	/// <summary>
	/// Where the profile of the chosen village name is saved, apart per environment.
	/// </summary>
	public static string SavePath
	{
		get {
			return Path.Combine(Path.Combine(Application.persistentDataPath, "profiles"),
				EnvironmentPrefs.environment + "_" + DeviceSettings.SavedVillageName + ".bytes");
		}
	}

	static PlayerTO ReadSaved()
	{
		var path = SavePath;
		if (!File.Exists(path)) {
			return null;
		}
		try {
			return (PlayerTO)valvivex.ProtoInput.FromBytes(File.ReadAllBytes(path), typeof(PlayerTO), Config.Root);
		} catch (Exception e) {
			Logger.WarnCh("config", "Saved profile unreadable, making a new one: ", e.Message);
			return null;
		}
	}

	/// <summary>
	/// A new player: no name yet, in the config's first faction with the troops it seeds, nothing
	/// else owned, and the home base laid out as the config's default canvas places its buildings
	/// (each at its first level). As the server does, the player starts in a faction; confirming
	/// it may swap to the rival one.
	/// </summary>
	static PlayerTO CreateNew()
	{
		var faction = Config.Shared.factionConfigs.Length > 0 ? Config.Shared.factionConfigs[0] : null;
		var to = new PlayerTO();
		to.profile = new ProfileTO {
			clide = "local-" + DeviceSettings.SavedVillageName,
			level = 1,
			registrationTimestamp = ServerTime.Instance.GetCurrentTimeLong(),
			faction = faction == null ? string.Empty : faction.id,
		};
		var layout = new VillageLayout(Config.Root);
		var entities = new List<LayoutEntity>();
		var canvas = Config.Shared.globals.defaultCanvasLayout;
		if (canvas != null) {
			uint nextId = 1;
			foreach (var position in canvas.setBuildingPositions) {
				var building = FirstLevelBuilding(position.upgradePath_id);
				if (building == null) {
					Logger.WarnCh("config", "No first level building for upgrade path ", position.upgradePath_id);
					continue;
				}
				entities.Add(new LayoutEntity(Config.Root) {
					id = nextId++,
					entityId = building.id,
					type = LayoutEntityType.Building,
					x = position.x,
					y = position.y,
				});
			}
		}
		layout.entities = entities.ToArray();
		to.villageLayout = layout;
		var troops = new List<TroopLevelTO>();
		if (faction != null) {
			foreach (var troop in faction.seededTroops) {
				if (troop != null) {
					troops.Add(new TroopLevelTO { troopId = troop.id, techniqueLevel = 1, unlockedTime = ServerTime.Instance.GetCurrentTimeLong() });
				}
			}
		}
		to.troopLevels = new TroopLevelsTO { levels = troops.ToArray() };
		to.inventory = new InventoryCollectionTO();
		// A new player has the one name change that asks for its name.
		to.profileExtra = new ProfileExtraTO { nameChangesAvailable = 1 };
		return to;
	}

	static BuildingTemplate FirstLevelBuilding(string upgradePathId)
	{
		BuildingTemplate first = null;
		foreach (var building in Config.Shared.buildings) {
			if (building != null && building.buildingUpgradePath_id == upgradePathId && (first == null || building.level < first.level)) {
				first = building;
			}
		}
		return first;
	}

	public bool HasAlreadyRatedGame()
	{
		return profileExtraTo.rateGameConfirmed;
	}

	public void ConfirmRateGame()
	{
		profileExtraTo.rateGameConfirmed = true;
	}

	public void DismissRateGame()
	{
		profileExtraTo.rateGameDismissedTime = ServerTime.Instance.GetCurrentTimeLong();
	}
}
