/// <summary>
/// The localisation test: with the debug feature Debug_TextWWWW on, every translated text shows as
/// W's of its length, the widest letter, to find where a longer translation would not fit. Text
/// set straight on a label goes through PostProcessUILabel, so it is tested the same way; text the
/// player wrote, or a label exempt from localisation, is left as it is.
/// </summary>
public static class LangLocaliseTest
{
	public static string PostProcessUILabel(UILabel label, string text, bool localised)
	{
		if (string.IsNullOrEmpty(text) || !localised || (label != null && label.localisationExempt)) {
			return text;
		}
		return GameFeatures.Instance.Debug_TextWWWW ? new string('W', text.Length) : text;
	}
}
