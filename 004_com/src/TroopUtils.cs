using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Reading troops: a troop the player owns is a TroopLevelTO naming the template of its current
/// level; the levels of a troop are the templates that share its upgrade path, level 0 being the
/// troop held in stasis before it is unlocked.
/// </summary>
public static class TroopUtils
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
		/// <summary>Unlocked, with enough experience for the next level.</summary>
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
	/// Unlocked, not in the workshop yet, with a next level and the experience it asks for.
	/// </summary>
	public static bool IsReadyForWorkshop(TroopLevelTO troopLevel)
	{
		var template = GetTemplate(troopLevel);
		if (template == null || template.level < 1 || IsUpgrading(troopLevel)) {
			return false;
		}
		var next = GetNextLevel(template);
		return next != null && troopLevel.xp >= next.xpRequired;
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
		} else if (enoughXp) {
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
}
