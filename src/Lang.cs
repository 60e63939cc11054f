using System.Collections.Generic;

/// <summary>
/// The game's texts in the player's language, looked up in SALang's string table (which the
/// language config fills); a key without a text gives the default, or the key itself. Parameters
/// fill "[Name]" placeholders. The debug feature flags show the keys instead, or W's of the same
/// length.
/// </summary>
public static class Lang
{
	public static string Tran(string key)
	{
		return Tran(key, (Dictionary<string, string>)null, null);
	}

	public static string Tran(string key, string defaultValue)
	{
		return Tran(key, (Dictionary<string, string>)null, defaultValue);
	}

	/// <summary>
	/// One parameter and no default.
	/// </summary>
	public static string Tran(string key, string paramName, string paramValue)
	{
		return Tran(key, paramName, paramValue, null);
	}

	public static string Tran(string key, string paramName, string paramValue, string defaultValue)
	{
		return Tran(key, new Dictionary<string, string> { { paramName, paramValue } }, defaultValue);
	}

	/// <summary>
	/// The default is optional so that Tran(key, null) means the two-string form.
	/// </summary>
	public static string Tran(string key, Dictionary<string, string> args, string defaultValue = null)
	{
		var features = GameFeatures.Instance;
		if (features.Debug_TextIds) {
			return key;
		}
		var text = SALang.Tran(key, args, defaultValue);
		if (features.Debug_TextWWWW) {
			// Widest letter, same length: shows where a longer translation would not fit.
			return new string('W', text.Length);
		}
		return text;
	}

	public static bool HasTran(string key)
	{
		return SALang.HasTran(key);
	}

	/// <summary>
	/// The description that goes with a name key: the text for key + "-desc", or nothing.
	/// </summary>
	public static string TranDesc(string nameKey)
	{
		return Tran(nameKey + "-desc", string.Empty);
	}
}
