using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Reading troops: a troop the player owns is a TroopLevelTO naming the template of its current
/// level; the levels of a troop are the templates that share its upgrade path, level 0 being the
/// troop held in stasis before it is unlocked.
/// </summary>
public static partial class TroopUtils
{
	/// <summary>
	/// Where a troop stands for the player; several can hold at once.
	/// </summary>
	[Flags]
	public enum TroopState
	{
		None = 0,
		/// <summary>Not owned at all.</summary>
		MissingInAction = 1 << 0,
		/// <summary>Owned but held in stasis (level 0), waiting to be unlocked.</summary>
		StasisLocked = 1 << 1,
		/// <summary>In stasis, with enough experience to unlock.</summary>
		Unlockable = 1 << 2,
		Unlocked = 1 << 3,
		/// <summary>Unlocked, with enough experience for a next level that has no stage.</summary>
		Upgradeable = 1 << 4,
		/// <summary>At the last level of its path.</summary>
		Maximum = 1 << 5,
		/// <summary>Ready to go into the workshop for its next level.</summary>
		StageUpgradeAvailable = 1 << 6,
		/// <summary>In the workshop now.</summary>
		IsStageUpgrading = 1 << 7,
		/// <summary>Posted to a building of the base.</summary>
		IsOnDefense = 1 << 8,
		/// <summary>Away on a dispatched mission.</summary>
		IsOnDispatch = 1 << 9,
	}

	public static TroopTemplate GetTemplate(TroopLevelTO troopLevel)
	{
		return troopLevel == null ? null : Config.Shared.GetTroopById(troopLevel.troopId);
	}

	/// <summary>
	/// The level the troop is going to in the workshop, or null when it is not upgrading.
	/// </summary>
	public static TroopTemplate GetTargetTemplate(TroopLevelTO troopLevel)
	{
		return IsUpgrading(troopLevel) ? GetNextLevel(GetTemplate(troopLevel)) : null;
	}

	/// <summary>
	/// The template of a troop's path at a level, or null when the path has no such level.
	/// </summary>
	public static TroopTemplate GetTroopLevel(TroopUpgradePath upgradePath, int level)
	{
		if (upgradePath == null) {
			return null;
		}
		foreach (var troop in Config.Shared.troops) {
			if (troop != null && troop.troopUpgradePath_id == upgradePath.id && troop.level == level) {
				return troop;
			}
		}
		return null;
	}

	public static TroopTemplate GetNextLevel(TroopTemplate troop)
	{
		return troop == null ? null : GetTroopLevel(troop.troopUpgradePath, troop.level + 1);
	}

	public static FactionConfig GetTroopFaction(TroopTemplate troop)
	{
		if (troop == null || troop.troopUpgradePath == null || troop.troopUpgradePath.troopIdentity == null) {
			return null;
		}
		return troop.troopUpgradePath.troopIdentity.faction;
	}

	/// <summary>
	/// The troop's fighting power at its level.
	/// </summary>
	public static int GetTroopPower(TroopTemplate troop, int techniqueLevel = -1)
	{
		return troop == null ? 0 : troop.offensivePower;
	}

	public static bool IsUpgrading(TroopLevelTO troopLevel)
	{
		return troopLevel != null && troopLevel.upgradeStageStartTime != 0L;
	}

	public static bool IsAssignedToBuilding(TroopLevelTO troopLevel)
	{
		return troopLevel != null && troopLevel.assignedBuildingId > 0;
	}

	/// <summary>
	/// Unlocked, not in the workshop yet, with a next level that has a stage and the experience it
	/// asks for.
	/// </summary>
	public static bool IsReadyForWorkshop(TroopLevelTO troopLevel)
	{
		var template = GetTemplate(troopLevel);
		if (template == null || template.level < 1 || IsUpgrading(troopLevel)) {
			return false;
		}
		var next = GetNextLevel(template);
		return next != null && next.troopStage != null && troopLevel.xp >= next.xpRequired;
	}

	public static TroopState GetTroopState(TroopLevelTO troopLevel)
	{
		var template = GetTemplate(troopLevel);
		if (troopLevel == null || template == null) {
			return TroopState.MissingInAction;
		}

		var next = GetNextLevel(template);
		bool enoughXp = next != null && troopLevel.xp >= next.xpRequired;

		if (template.level < 1) {
			return TroopState.StasisLocked | (enoughXp ? TroopState.Unlockable : TroopState.None);
		}

		var state = TroopState.Unlocked;
		if (next == null) {
			state |= TroopState.Maximum;
		} else if (enoughXp && next.troopStage == null) {
			state |= TroopState.Upgradeable;
		}
		if (IsUpgrading(troopLevel)) {
			state |= TroopState.IsStageUpgrading;
		} else if (IsReadyForWorkshop(troopLevel)) {
			state |= TroopState.StageUpgradeAvailable;
		}
		if (IsAssignedToBuilding(troopLevel)) {
			state |= TroopState.IsOnDefense;
		}
		if (!string.IsNullOrEmpty(troopLevel.assignedMissionId)) {
			state |= TroopState.IsOnDispatch;
		}
		return state;
	}

	/// <summary>
	/// Whether the state holds any of the given flags.
	/// </summary>
	public static bool HasState(TroopState state, TroopState flags)
	{
		return (state & flags) != 0;
	}

	/// <summary>
	/// Tiles per second the troop moves.
	/// </summary>
	public static float GetSpeed(TroopTemplate troop)
	{
		return troop != null ? troop.speed : 0f;
	}

	/// <summary>
	/// Height the troop flies at; 0 for troops that walk.
	/// </summary>
	public static float GetFlightHeight(TroopTemplate troop)
	{
		return troop != null ? troop.flightHeight : 0f;
	}

	/// <summary>
	/// The entrance the troop makes when deployed, or null.
	/// </summary>
	public static EntranceTemplate GetEntrance(TroopTemplate troop)
	{
		return troop != null ? troop.entrance : null;
	}

	/// <summary>
	/// The class of the troop, through its identity.
	/// </summary>
	public static TroopClass GetTroopClass(TroopTemplate troop)
	{
		if (troop == null || troop.troopUpgradePath == null || troop.troopUpgradePath.troopIdentity == null)
		{
			return null;
		}
		return troop.troopUpgradePath.troopIdentity.troopClass;
	}

	/// <summary>
	/// How the troop's model is shown (scale, walk sound, health bar), through its identity.
	/// </summary>
	public static TroopView GetView(TroopTemplate troop)
	{
		TroopIdentityTemplate identity = GetIdentity(troop);
		return identity != null ? identity.view : null;
	}

	/// <summary>
	/// The effects of the troop in its main form.
	/// </summary>
	public static VFXSetTemplate GetMainVFXSet(TroopTemplate troop)
	{
		TroopIdentityTemplate identity = GetIdentity(troop);
		return identity != null ? identity.mainVfxSet : null;
	}

	/// <summary>
	/// The effects of the troop in its other form; its main ones when it has no others.
	/// </summary>
	public static VFXSetTemplate GetAltVFXSet(TroopTemplate troop)
	{
		TroopIdentityTemplate identity = GetIdentity(troop);
		return identity == null ? null : identity.altVfxSet ?? identity.mainVfxSet;
	}

	/// <summary>
	/// The troop's scaling portrait, its upgrade path's. (An identity's portraitSprite is a plain
	/// sprite, which callers show in place of this one.)
	/// </summary>
	public static ScalingSprite GetPortrait(TroopTemplate troop)
	{
		if (troop == null || troop.troopUpgradePath == null)
		{
			return null;
		}
		return troop.troopUpgradePath.portrait;
	}

	private static TroopIdentityTemplate GetIdentity(TroopTemplate troop)
	{
		return troop != null && troop.troopUpgradePath != null ? troop.troopUpgradePath.troopIdentity : null;
	}

	/// <summary>
	/// Sound event played when a troop gains a level.
	/// </summary>
	public const string LEVEL_UP_SFX = "troop_level_up";

	/// <summary>
	/// Held in stasis: owned at level 0, not unlocked yet.
	/// </summary>
	public static bool IsLocked(TroopLevelTO troopLevel)
	{
		var template = GetTemplate(troopLevel);
		return template == null || template.level < 1;
	}

	/// <summary>
	/// The experience that counts towards the next level: what the troop has, up to what the next
	/// level asks for, so a full bar never overflows. A troop at its last level keeps all of it.
	/// </summary>
	public static int GetEffectiveXp(TroopLevelTO troopLevel)
	{
		if (troopLevel == null) {
			return 0;
		}
		var next = GetNextLevel(GetTemplate(troopLevel));
		return next == null ? troopLevel.xp : Math.Min(troopLevel.xp, next.xpRequired);
	}

	/// <summary>
	/// The next level is reached through the workshop rather than by experience alone.
	/// </summary>
	public static bool IsStageUpgradeAvailable(TroopTemplate troop)
	{
		var next = GetNextLevel(troop);
		return next != null && next.troopStage != null;
	}

	/// <summary>
	/// The first level above the troop's that needs a workshop stage: the cap its experience
	/// leads up to. 0 when no level above needs one.
	/// </summary>
	public static int GetNextCap(TroopTemplate troop)
	{
		for (var next = GetNextLevel(troop); next != null; next = GetNextLevel(next)) {
			if (next.troopStage != null) {
				return next.level;
			}
		}
		return 0;
	}

	/// <summary>
	/// When the troop's workshop stage ends: its start plus the stage time of the level it goes
	/// to. A troop not upgrading gives its start, the Unix epoch.
	/// </summary>
	public static DateTime GetUpgradingFinishTime(TroopLevelTO troopLevel)
	{
		DateTime start = DateUtils.UnixTimeStampToDateTime(troopLevel.upgradeStageStartTime);
		var target = GetTargetTemplate(troopLevel);
		return target != null && target.troopStage != null ? start.AddSeconds(target.troopStage.upgradeTimeSeconds) : start;
	}

	/// <summary>
	/// In the workshop with its stage time over, waiting to be finished.
	/// </summary>
	public static bool IsUpgradeStageFinished(this TroopLevelTO troopLevel)
	{
		return IsUpgrading(troopLevel) && GetUpgradingFinishTime(troopLevel) <= ServerTime.Instance.GetCurrentTime();
	}

	/// <summary>
	/// The last level of a path, or null for a path with no levels.
	/// </summary>
	public static TroopTemplate GetMaxTroopLevel(TroopUpgradePath upgradePath)
	{
		TroopTemplate max = null;
		if (upgradePath != null) {
			foreach (var troop in Config.Shared.troops) {
				if (troop != null && troop.troopUpgradePath_id == upgradePath.id && (max == null || troop.level > max.level)) {
					max = troop;
				}
			}
		}
		return max;
	}

	/// <summary>
	/// The paths whose troops live in a room of the spaceship, in config order.
	/// </summary>
	public static List<TroopUpgradePath> GetUpgradePaths(SpaceshipRoom room)
	{
		var paths = new List<TroopUpgradePath>();
		foreach (var path in Config.Shared.troopUpgradePaths) {
			if (path != null && path.troopIdentity != null && path.troopIdentity.troopSpaceshipRoom == room) {
				paths.Add(path);
			}
		}
		return paths;
	}

	/// <summary>
	/// The description key of the troop of a path, through its identity.
	/// </summary>
	public static string GetDescription(TroopUpgradePath upgradePath)
	{
		return upgradePath != null && upgradePath.troopIdentity != null ? upgradePath.troopIdentity.description : string.Empty;
	}

	/// <summary>
	/// The troop's backstory in the player's language, from the key of its identity's name with
	/// "-backstory"; empty when there is none.
	/// </summary>
	public static string GenerateTranslatedBackstory(TroopTemplate troop)
	{
		if (troop == null || troop.troopUpgradePath == null || troop.troopUpgradePath.troopIdentity == null) {
			return string.Empty;
		}
		return Lang.Tran(troop.troopUpgradePath.troopIdentity.name + "-backstory", string.Empty);
	}


	/// <summary>
	/// The model shown for the troop in menus: its path's menu model, the low detail one when
	/// asked and there is one.
	/// </summary>
	public static UnityAsset GetUiPrefabAsset(TroopTemplate troop, bool forceLowLod)
	{
		var path = troop != null ? troop.troopUpgradePath : null;
		if (path == null) {
			return null;
		}
		return forceLowLod && path.uiPrefabLowLod != null ? path.uiPrefabLowLod : path.uiPrefab;
	}

}
