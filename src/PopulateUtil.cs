using System;
using UnityEngine;

/// <summary>
/// Fills labels from values; a missing label is skipped, so screens can leave optional labels
/// unset.
/// </summary>
public static class PopulateUtil
{
	public static void Populate(this UILabel label, string text)
	{
		if (label != null) {
			label.text = text;
		}
	}

	/// <summary>
	/// Whole numbers show with thousands separators.
	/// </summary>
	public static void Populate(this UILabel label, int value)
	{
		Populate(label, StringUtils.AddCommasToNumber(value));
	}

	/// <summary>
	/// Time spans show in the friendly form, e.g. "2h 5m".
	/// </summary>
	public static void Populate(this UILabel label, TimeSpan timeSpan)
	{
		Populate(label, DateUtils.CreateFriendlyTimeSpanString(timeSpan));
	}

	/// <summary>
	/// The text is built only when there is a label to show it.
	/// </summary>
	public static void Populate(this UILabel label, Func<string> text)
	{
		if (label != null) {
			label.text = text();
		}
	}

	/// <summary>
	/// Shows the label with text, or hides it when text is empty.
	/// </summary>
	public static void Activate(this UILabel label, string text)
	{
		if (label != null) {
			bool show = !string.IsNullOrEmpty(text);
			label.gameObject.SetActive(show);
			if (show) {
				label.text = text;
			}
		}
	}

	/// <summary>
	/// The label shows the translation of key.
	/// </summary>
	public static void Tran(this UILabel label, string key)
	{
		if (label != null) {
			label.text = Lang.Tran(key);
		}
	}

	/// <summary>
	/// An alliance member's castle level and role, e.g. "Lv 5 Captain"; the level alone for a
	/// member without a role.
	/// </summary>
	public static void PopulateAlliance(this UILabel label, string roleId, int castleLevel)
	{
		if (label != null) {
			string text = Lang.Tran("level-n-short", "Level", castleLevel.ToString(), "Lv [Level]");
			if (!string.IsNullOrEmpty(roleId)) {
				text = text + " " + AllianceUtils.GetLocalisedRoleSingular(roleId, false);
			}
			label.text = text;
		}
	}
}
