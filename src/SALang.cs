using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// The framework's string table: translations by key, with "[Name]" placeholders filled from the
/// arguments, and the culture that numbers and dates are shown in. The game fills the table from
/// its language config (see Lang).
/// </summary>
public static class SALang
{
	static Dictionary<string, string> strings = new Dictionary<string, string>();

	static CultureInfo culture = CultureInfo.InvariantCulture;

	public static CultureInfo Culture
	{
		get { return culture; }
		set { culture = value ?? CultureInfo.InvariantCulture; }
	}

	/// <summary>
	/// Replaces the whole table.
	/// </summary>
	public static void SetStrings(IDictionary<string, string> table)
	{
		strings = table == null ? new Dictionary<string, string>() : new Dictionary<string, string>(table);
	}

	public static bool HasTran(string key)
	{
		return !string.IsNullOrEmpty(key) && strings.ContainsKey(key);
	}

	/// <summary>
	/// The text for key, or defaultValue when the table has none, or the key itself when there is
	/// no default either. Each "[Name]" whose Name is in args is replaced by its value.
	/// </summary>
	public static string Tran(string key, Dictionary<string, string> args, string defaultValue = null)
	{
		string text;
		if (string.IsNullOrEmpty(key) || !strings.TryGetValue(key, out text)) {
			text = defaultValue ?? key ?? string.Empty;
		}
		return Fill(text, args);
	}

	static string Fill(string text, Dictionary<string, string> args)
	{
		if (args == null || args.Count == 0 || text.IndexOf('[') < 0) {
			return text;
		}
		var sb = new StringBuilder(text);
		foreach (var arg in args) {
			sb.Replace("[" + arg.Key + "]", arg.Value ?? string.Empty);
		}
		return sb.ToString();
	}
}
