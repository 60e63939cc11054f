using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The locale key analytics reports for the device: its system language mapped to a
/// language_REGION key, e.g. "fr_FR". A language without a key reports the game's default
/// locale.
/// </summary>
public static class LocaleKeyMap
{
	public const string DEFAULT_LOCALE = "en_US";

	static readonly Dictionary<SystemLanguage, string> locales = new Dictionary<SystemLanguage, string>
	{
		{ SystemLanguage.English, "en_US" },
		{ SystemLanguage.French, "fr_FR" },
		{ SystemLanguage.German, "de_DE" },
		{ SystemLanguage.Italian, "it_IT" },
		{ SystemLanguage.Spanish, "es_ES" },
		{ SystemLanguage.Portuguese, "pt_BR" },
		{ SystemLanguage.Dutch, "nl_NL" },
		{ SystemLanguage.Swedish, "sv_SE" },
		{ SystemLanguage.Danish, "da_DK" },
		{ SystemLanguage.Norwegian, "nb_NO" },
		{ SystemLanguage.Finnish, "fi_FI" },
		{ SystemLanguage.Polish, "pl_PL" },
		{ SystemLanguage.Russian, "ru_RU" },
		{ SystemLanguage.Turkish, "tr_TR" },
		{ SystemLanguage.Arabic, "ar_SA" },
		{ SystemLanguage.Japanese, "ja_JP" },
		{ SystemLanguage.Korean, "ko_KR" },
		{ SystemLanguage.Chinese, "zh_CN" },
		{ SystemLanguage.ChineseSimplified, "zh_CN" },
		{ SystemLanguage.ChineseTraditional, "zh_TW" },
		{ SystemLanguage.Thai, "th_TH" },
		{ SystemLanguage.Indonesian, "id_ID" },
		{ SystemLanguage.Vietnamese, "vi_VN" },
	};

	public static string GetLocale()
	{
		string locale;
		return locales.TryGetValue(Application.systemLanguage, out locale) ? locale : DEFAULT_LOCALE;
	}
}
