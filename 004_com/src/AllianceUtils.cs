/// <summary>
/// Alliance roles in the player's language. A role's name key is "alliance-role-" + its id, and
/// a female member's title adds "-female" (as the join-kingdom reward keys do).
/// </summary>
public static class AllianceUtils
{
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
}
