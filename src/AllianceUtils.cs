using com.torvinex.wolf.config;

/// <summary>
/// Alliance roles in the player's language. A role's name key is "alliance-role-" + its id, and
/// a female member's title adds "-female" (as the join-kingdom reward keys do); the plural adds
/// "-plural" and the description "-desc". Also the roles every alliance has (its creator's and the
/// one new members get).
/// </summary>
public static class AllianceUtils
{
	/// <summary>
	/// The role of whoever created the alliance, the king.
	/// </summary>
	public static AllianceRole GetCreatorRole()
	{
		return Config.Shared.globals.allianceCreatorRole;
	}

	/// <summary>
	/// The role a new member gets.
	/// </summary>
	public static AllianceRole GetDefaultRole()
	{
		return Config.Shared.globals.allianceDefaultRole;
	}

	/// <summary>
	/// The role's id as requests carry it; no role is the default one.
	/// </summary>
	public static string GetRoleId(AllianceRole role)
	{
		if (role == null) {
			role = GetDefaultRole();
		}
		return role == null ? string.Empty : role.id;
	}

	/// <summary>
	/// Whether a war player's title takes its female form.
	/// </summary>
	public static bool IsFemale(com.torvinex.wolf.model.WarPlayerProgressTO player)
	{
		return player != null && player.female;
	}

	public static string GetNameIdSingular(AllianceRole role, bool isFemale = false)
	{
		return GetNameIdSingular(role == null ? string.Empty : role.id, isFemale);
	}

	public static string GetNameIdPlural(AllianceRole role)
	{
		return "alliance-role-" + (role == null ? string.Empty : role.id) + "-plural";
	}

	public static string GetDescId(AllianceRole role, bool isFemale = false)
	{
		return GetNameIdSingular(role, false) + "-desc" + (isFemale ? "-female" : string.Empty);
	}

	public static string GetLocalisedRoleSingular(AllianceRole role, bool isFemale = false)
	{
		return GetLocalisedRoleSingular(role == null ? string.Empty : role.id, isFemale);
	}

	public static string GetLocalisedRolePlural(AllianceRole role)
	{
		return Lang.Tran(GetNameIdPlural(role), role == null ? string.Empty : role.id);
	}

	/// <summary>
	/// The role's name for so many members: singular for one, plural otherwise.
	/// </summary>
	public static string GetLocalisedFromNumber(AllianceRole role, uint count)
	{
		return count == 1u ? GetLocalisedRoleSingular(role) : GetLocalisedRolePlural(role);
	}

	public static string GetNameIdSingular(string roleId, bool isFemale)
	{
		return "alliance-role-" + roleId + (isFemale ? "-female" : string.Empty);
	}

	/// <summary>
	/// The role's name; a female title without its own translation falls back to the role's name,
	/// and a role without any to its id.
	/// </summary>
	public static string GetLocalisedRoleSingular(string roleId, bool isFemale)
	{
		string key = GetNameIdSingular(roleId, isFemale);
		if (isFemale && !Lang.HasTran(key)) {
			key = GetNameIdSingular(roleId, false);
		}
		return Lang.Tran(key, roleId);
	}

	/// <summary>
	/// Whether the alliance shows the role among its seats: the default role always, another
	/// once the alliance has a seat for it.
	/// </summary>
	public static bool ShouldShowRole(AllianceRole role, Alliance alliance)
	{
		if (role == null) {
			return false;
		}
		if (role == GetDefaultRole()) {
			return true;
		}
		return alliance != null && alliance.Perks.GetMaxRoleCount(role) > 0u;
	}

	/// <summary>
	/// The background colour of the alliance's flag; white when it has none.
	/// </summary>
	public static UnityEngine.Color GetBackgroundColour(Alliance alliance)
	{
		AllianceFlag flag = alliance == null ? null : alliance.Info.Flag;
		return CmsConverter.ParseColor(flag == null || flag.background == null ? null : flag.background.colour);
	}

	/// <summary>
	/// Whether the player may join or found an alliance: their castle has reached the level the
	/// config asks for.
	/// </summary>
	public static bool AreAlliancesUnlocked()
	{
		return Session.HasProfile && Session.Instance.Profile.CastleLevel >= Config.Globals.allianceUnlockCastleLevel;
	}
}
