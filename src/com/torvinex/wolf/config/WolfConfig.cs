/*
 * Declares the int-backed enums used for game configuration, covering contest stages and types,
 * platforms, notifications, perks, resources, reward sources, VFX nodes and world types. The types
 * have no methods and share no state. Every member's number is written out, so reordering members
 * leaves their values unchanged, but editing a number changes which member an existing integer
 * maps to. A few members reuse an earlier value as a second name, and some numberings have gaps,
 * so not every integer inside a range has a name.
 */
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Zero is Unknown and is also default(ContestStageType), so an unset field reads as Unknown
	/// rather than None; Reserved1 to Reserved3 hold 7 to 9.
	/// </summary>
	public enum ContestStageType : int 
	{
		ContestStageUnknown = 0, 
		ContestStageNone = 1, 
		ContestStageWaiting = 2, 
		ContestStagePre = 3, 
		ContestStageInProgress = 4, 
		ContestStagePost = 5, 
		ContestStageFinished = 6, 
		ContestStageReserved1 = 7, 
		ContestStageReserved2 = 8, 
		ContestStageReserved3 = 9, 
	}

	public enum ContestType : int 
	{
		ContestTypeUnknown = 0, 
		War = 1, 
		PersonalTournament = 2, 
		KingdomLeague = 3, 
		EliteMode = 4, 
		Unused3 = 5, 
		Unused4 = 6, 
		Unused5 = 7, 
	}

	public enum DamageModifierDirection : int 
	{
		DamageOnly = 0, 
		HealOnly = 1, 
		DamageOrHeal = 2, 
	}

	public enum DevicePlatform : int 
	{
		/// <summary>
		/// DontCare below shares this value 0, so a test against either name matches both, and
		/// ToString on 0 may return either name.
		/// </summary>
		UnknownPlatform = 0, 
		IOS = 1, 
		Android = 2, 
		StandAlone = 3, 
		/// <summary>
		/// An entry with no platform set applies to every platform.
		/// </summary>
		DontCare = UnknownPlatform, 
	}

	public enum DialogChoice : int 
	{
		NoDialog = 0, 
		NameVillage = 1, 
		PersonalFlag = 2, 
		IAPDependant = 3, 
	}

	public enum EntityEventType : int 
	{
		Killed = 0, 
		Selected = 1, 
		SpawnedFromOutpost = 2, 
	}

	/// <summary>
	/// Numbering starts at 1, so default(EntityStatType) is the unnamed value 0 and Enum.IsDefined
	/// returns false for it.
	/// </summary>
	public enum EntityStatType : int 
	{
		Number = 1, 
		Seconds = 2, 
		EntityStatType3 = 3, 
		EntityStatType4 = 4, 
		EntityStatType5 = 5, 
		EntityStatType6 = 6, 
		EntityStatType7 = 7, 
	}

	public enum HudType : int 
	{
		NoHud = 0, 
		Battle = 1, 
		Selectable = 2, 
	}

	public enum LayoutEntityType : int 
	{
		UnknownEntityType = 0, 
		Building = 1, 
		Troop = 2, 
	}

	public enum LeaderboardType : int 
	{
		UnknownLeaderboard = 0, 
		PlayerHonour = 1, 
		AllianceRank = 2, 
		DailyPlatinum = 3, 
		DailyPlatinumYesterday = 4, 
		AllianceWarsWon = 5, 
		PlayerTitanMastery = 6, 
		EliteLeaderboard = 7, 
		EliteLeaderboardByStreak = 8, 
		EliteLeaderboardAllTime = 9, 
		EliteLeaderboardByStreakAllTime = 10, 
		/// <summary>
		/// Value 11 is skipped between 10 and 12, so casting 11 to LeaderboardType yields a value
		/// with no name.
		/// </summary>
		AllianceTitanMastery = 12, 
		UnusedLeaderboard13 = 13, 
		UnusedLeaderboard14 = 14, 
		UnusedLeaderboard15 = 15, 
		UnusedLeaderboard16 = 16, 
		UnusedLeaderboard17 = 17, 
		UnusedLeaderboard18 = 18, 
		UnusedLeaderboard19 = 19, 
		UnusedLeaderboard20 = 20, 
	}

	public enum NotificationGroup : int 
	{
		NotificationGroupUnknown = 0, 
		DefenceWon = 1, 
		DefenceLost = 2, 
		ChatNotification = 3, 
		WarStarted = 4, 
		LocalBuildingComplete = 5, 
		LocalUpgradeComplete = 6, 
		LocalStonesFull = 7, 
		/// <summary>
		/// Value 8 is skipped, so LocalRaidComplete is 9 rather than the next number after
		/// LocalStonesFull.
		/// </summary>
		LocalRaidComplete = 9, 
		LocalRemindInMins = 10, 
		LocalRemindAtTime = 11, 
		VipInvite = 12, 
		RewardReceived = 13, 
		/// <summary>
		/// The local reminders' names for a finished build and a finished upgrade.
		/// </summary>
		LocalBBFIsCompleted = LocalBuildingComplete, 
		/// <summary>
		/// This alias equals LocalUpgradeComplete (6), so one switch with case labels for both
		/// names is a duplicate-case compile error.
		/// </summary>
		LocalUpgradeIsCompleted = LocalUpgradeComplete, 
	}

	public enum NotificationPref : int 
	{
		/// <summary>
		/// NONE below shares this 0, which is also the type's default value.
		/// </summary>
		NotificationPrefUnknown = 0, 
		DefenceNotification = 1, 
		AllianceNotification = 2, 
		OneToOneNotification = 3, 
		PromotionNotification = 4, 
		StonesNotification = 5, 
		BuildingNotification = 6, 
		/// <summary>
		/// A notification with no preference set cannot be turned off by the player.
		/// </summary>
		NONE = NotificationPrefUnknown, 
	}

	public enum PerkModifierType : int 
	{
		Unassigned = 0, 
		OffensiveGoldBonus = 1, 
		DefensiveHpMultiplier = 2, 
		AllianceMemberCapAdd = 3, 
		AllianceLordCapAdd = 4, 
		AllianceTreasurerCapAdd = 5, 
		AllianceChampionCapAdd = 6, 
		AllianceDefenderCapAdd = 7, 
		HarvestGoldBonus = 8, 
		OffensivePlatinumBonus = 9, 
		AllianceSquireCapAdd = 10, 
		AllianceMaxPortalLevel = 11, 
		PerkModifierType12 = 12, 
		PerkModifierType13 = 13, 
		PerkModifierType14 = 14, 
		PerkModifierType15 = 15, 
		PerkModifierType16 = 16, 
	}

	public enum ProjectileType : int 
	{
		/// <summary>
		/// Numbering starts at 1, so default(ProjectileType) is the unnamed value 0.
		/// </summary>
		Tracking = 1, 
		Position = 2, 
	}

	public enum QuestStates : int 
	{
		Hidden = 0, 
		Active = 1, 
		Completed = 2, 
		Claimed = 3, 
	}

	public enum RequirementOperator : int 
	{
		/// <summary>
		/// And is 0 and so is the default, which means an unset operator reads as And.
		/// </summary>
		And = 0, 
		Or = 1, 
		Not = 2, 
	}

	public enum ResourceType : int 
	{
		NA = 0, 
		Platinum = 1, 
		Premium = 2, 
		Stones = 3, 
		Honour = 4, 
		Gold = 5, 
		Onyx = 6, 
		ContestPoints = 7, 
		Morale = 8, 
		/// <summary>
		/// Value 9 is skipped, so PlayerXp is 10 and casting 9 gives an unnamed ResourceType.
		/// </summary>
		PlayerXp = 10, 
		Custom = 11, 
		Alloy = 12, 
		Spark = 13, 
		/// <summary>
		/// A time amount that a resource symbol shows in place of a resource.
		/// </summary>
		Timer = 14, 
	}

	public enum RewardSourceType : int 
	{
		UnknownRewardSourceType = 0, 
		Chest = 1, 
		IAP = 2, 
		Admin = 3, 
		AllianceWarReward = 4, 
		PersonalTournamentReward = 5, 
		KingdomLeagueReward = 6, 
		EliteModeReward = 7, 
		CampaignReward = 8, 
		Quest = 9, 
		AllianceProjectDonation = 10, 
		TroopDonation = 11, 
		PromoCode = 12, 
		SrcBuildingUpgrade = 13, 
		SrcTroopUpgrade = 14, 
		SrcTroopUnlock = 15, 
		SrcDispatchMission = 16, 
	}

	public enum ScreenShakeScale : int 
	{
		NoScreenShake = 0, 
		AutoShake = 1, 
		LowShake = 2, 
		MidShake = 3, 
		HighShake = 4, 
	}

	public enum TroopOnTroopAttackType : int 
	{
		AtkNone = 0, 
		AtkLow = 1, 
		AtkMedium = 2, 
		AtkHigh = 3, 
		TroopOnTroopAttackTypeUnused1 = 4, 
		TroopOnTroopAttackTypeUnused2 = 5, 
		TroopOnTroopAttackTypeUnused3 = 6, 
		TroopOnTroopAttackTypeUnused4 = 7, 
	}

	public enum VFXNodeType : int 
	{
		NoType = 0, 
		ProjectileSpawn = 1, 
		VehicleTrail = 2, 
		TroopWalk = 3, 
		TroopMelee = 4, 
		VehicleRam = 5, 
		ImpactPhysical = 6, 
		ImpactLaser = 7, 
		Damage = 8, 
		TroopSpawn = 9, 
		Continual = 10, 
	}

	public enum WorldGameEventType : int 
	{
		Init = 0, 
		BattleInProgress = 1, 
		BattleFinished = 2, 
	}

	public enum WorldType : int 
	{
		UnknownWorldType = 0, 
		CanvasWorldType = 1, 
		BattleWorldType = 2, 
		/// <summary>
		/// Value 3 is skipped, so ReplayWorldType is 4 and VisitWorldType is 5.
		/// </summary>
		ReplayWorldType = 4, 
		VisitWorldType = 5, 
	}

	public enum WorldVariableMode : int 
	{
		/// <summary>
		/// Add is 0, the default, so an unset mode reads as Add.
		/// </summary>
		Add = 0, 
		Set = 1, 
		Max = 2, 
	}
} // namespace com.torvinex.wolf.config
