using System.Collections.Generic;

/// <summary>
/// The locale the analytics report for the player: the game's language with its usual region,
/// e.g. "en" gives "en_US".
/// </summary>
public static class LocaleKeyMap
{
	static readonly Dictionary<string, string> localeByLanguage = new Dictionary<string, string> {
		{ "en", "en_US" },
		{ "fr", "fr_FR" },
		{ "de", "de_DE" },
		{ "es", "es_ES" },
		{ "it", "it_IT" },
		{ "pt", "pt_BR" },
		{ "ru", "ru_RU" },
		{ "jp", "ja_JP" },
		{ "ja", "ja_JP" },
		{ "ko", "ko_KR" },
		{ "zh", "zh_CN" },
	};

	public static string GetLocale()
	{
		var language = (DeviceSettings.Language ?? "en").ToLowerInvariant();
		string locale;
		return localeByLanguage.TryGetValue(language, out locale) ? locale : language;
	}
}
