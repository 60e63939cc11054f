using System;

/// <summary>
/// The player's badge values ("roosters"), kept on this device per player and per environment:
/// counts, times a screen was last viewed (server time, in milliseconds) and which troops have
/// been looked at. Setting with save writes the prefs at once.
/// </summary>
public class UserRoosters
{
	readonly string keyPrefix;

	public UserRoosters(string clide)
	{
		keyPrefix = "rooster." + (clide ?? string.Empty) + ".";
	}

	public int GetRoosterValue(RoosterType type)
	{
		return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, EnvironmentPrefs.GetLong(keyPrefix + type, 0)));
	}

	public DateTime GetRoosterValueAsTime(RoosterType type)
	{
		return DateUtils.UnixTimeStampToDateTime(EnvironmentPrefs.GetLong(keyPrefix + type, 0));
	}

	public void SetRoosterToCurrentTime(RoosterType type, bool save)
	{
		EnvironmentPrefs.SetLong(keyPrefix + type, ServerTime.Instance.GetCurrentTimeLong());
		if (save) {
			EnvironmentPrefs.Save();
		}
	}

	public void SetRoosterCount(RoosterType type, int count, bool save)
	{
		EnvironmentPrefs.SetLong(keyPrefix + type, count);
		if (save) {
			EnvironmentPrefs.Save();
		}
	}

	public bool HasTroopBeenViewed(string troopUpgradePathId)
	{
		return EnvironmentPrefs.GetInt(keyPrefix + "troop." + troopUpgradePathId, 0) > 0;
	}

	public void SetTroopViewed(string troopUpgradePathId, bool viewed = true)
	{
		EnvironmentPrefs.SetInt(keyPrefix + "troop." + troopUpgradePathId, viewed ? 1 : 0);
	}
}
