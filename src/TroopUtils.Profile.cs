using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Reading troops against the player's own profile: what the roster has shown them.
/// </summary>
public static partial class TroopUtils
{
	/// <summary>
	/// Whether the player has looked at the troop in the roster since owning it.
	/// </summary>
	public static bool HasBeenViewed(TroopLevelTO troopLevel)
	{
		var template = GetTemplate(troopLevel);
		return template != null && Session.HasProfile && Session.Instance.Profile.RoosterData != null
			&& Session.Instance.Profile.RoosterData.HasTroopBeenViewed(template.troopUpgradePath_id);
	}

	/// <summary>
	/// The roster badge of a path: 1 for an unlocked troop of the player's that they have not
	/// looked at yet or that is ready for the workshop, else 0.
	/// </summary>
	public static int GetRoosterValue(TroopUpgradePath upgradePath)
	{
		if (upgradePath == null || !Session.HasProfile) {
			return 0;
		}
		var troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(upgradePath.id);
		if (troopLevel == null || IsLocked(troopLevel)) {
			return 0;
		}
		return !HasBeenViewed(troopLevel) || IsReadyForWorkshop(troopLevel) ? 1 : 0;
	}

	/// <summary>
	/// The troop cannot go past its level for now: the profile's troop of it is not ready for the
	/// workshop (it lacks the experience its next level asks for, is in the workshop already, or
	/// has no next level). A profile without the troop has it capped too.
	/// </summary>
	public static bool IsTroopAtCap(TroopTemplate troop, PlayerProfile profile)
	{
		if (troop == null || profile == null) {
			return true;
		}
		var troopLevel = profile.Troops.GetTroopLevelByTroopId(troop.id, false, false);
		return troopLevel == null || !IsReadyForWorkshop(troopLevel);
	}
}
