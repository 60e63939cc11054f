using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Number and colour text as the screens show it.
/// </summary>
public static class StringUtils
{
	/// <summary>
	/// Thousands separated by commas, e.g. 1234567 gives "1,234,567".
	/// </summary>
	public static string AddCommasToNumber(this int number)
	{
		return number.ToString("N0", CultureInfo.InvariantCulture);
	}

	public static string AddCommasToNumber(long number)
	{
		return number.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Rounded to whole numbers unless decimals are asked for: 1234.5f with 1 gives "1,234.5".
	/// </summary>
	public static string AddCommasToNumber(float number, int decimals = 0)
	{
		return number.ToString("N" + Math.Max(0, decimals), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The position in a ranking, e.g. 1 gives "1st" and 22 gives "22nd", through the language's
	/// ordinal strings.
	/// </summary>
	public static string AddOrdinalLoc(int number)
	{
		string suffix;
		int lastTwo = Math.Abs(number) % 100;
		if (lastTwo >= 11 && lastTwo <= 13) {
			suffix = "th";
		} else {
			switch (Math.Abs(number) % 10) {
				case 1: suffix = "st"; break;
				case 2: suffix = "nd"; break;
				case 3: suffix = "rd"; break;
				default: suffix = "th"; break;
			}
		}
		return Lang.Tran("ordinal-" + suffix, "Number", number.ToString(), "[Number]" + suffix);
	}

	/// <summary>
	/// A fraction as a percentage number without the sign, e.g. 0.25f with "###" gives "25".
	/// </summary>
	public static string Percent(this float fraction, string format)
	{
		return (fraction * 100f).ToString(format, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "RRGGBB" or "RRGGBBAA", with or without a leading '#'. Anything that does not parse gives
	/// white.
	/// </summary>
	public static Color GetColorFromHexString(string hex)
	{
		if (string.IsNullOrEmpty(hex)) {
			return Color.white;
		}
		hex = hex.Trim().TrimStart('#');
		if (hex.Length != 6 && hex.Length != 8) {
			return Color.white;
		}
		uint value;
		if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) {
			return Color.white;
		}
		if (hex.Length == 6) {
			value = (value << 8) | 0xff;
		}
		return new Color(
			((value >> 24) & 0xff) / 255f,
			((value >> 16) & 0xff) / 255f,
			((value >> 8) & 0xff) / 255f,
			(value & 0xff) / 255f);
	}
}
