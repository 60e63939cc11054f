using UnityEngine;

/// <summary>
/// Turns values as the game config writes them into engine values. Colours are written as hex,
/// "RRGGBB" or "RRGGBBAA"; anything else gives white.
/// </summary>
public static class CmsConverter
{
	public static Color ParseColor(string colour)
	{
		return StringUtils.GetColorFromHexString(colour);
	}
}
