using com.torvinex.wolf.config;

/// <summary>
/// The names of the game's resources in the player's language.
/// </summary>
public static class WolfLang
{
	public static string GetNameId(ResourceType type)
	{
		return "resource-" + type.ToString().ToLowerInvariant();
	}

	public static string GetDescId(ResourceType type)
	{
		return GetNameId(type) + "-desc";
	}

	public static string GetName(ResourceType type)
	{
		return Lang.Tran(GetNameId(type), type.ToString());
	}

	/// <summary>
	/// An amount with its resource name, e.g. "1,500 Gold".
	/// </summary>
	public static string String(ResourceType type, int amount)
	{
		return Lang.Tran("resource-amount", new System.Collections.Generic.Dictionary<string, string> {
			{ "Number", StringUtils.AddCommasToNumber(amount) },
			{ "Resource", GetName(type) },
		}, "[Number] [Resource]");
	}
}
