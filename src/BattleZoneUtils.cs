using System.Linq;
using com.torvinex.wolf.config;

/// <summary>
/// How strong the bases of a battle zone are, and how hard that is for the player.
/// </summary>
public static class BattleZoneUtils
{
	/// <summary>
	/// The troop power the zone's bases are matched to; 0 when no zone is given.
	/// </summary>
	public static int GetPower(BattleZoneTemplate zone)
	{
		return zone != null ? zone.recommendedPower : 0;
	}

	/// <summary>
	/// The difficulty of the zone for the player: the zone's power over the player's best squad
	/// power picks the highest difficulty whose minimum ratio it reaches. Null when the config has
	/// no difficulties or the ratio reaches none.
	/// </summary>
	public static BattleDifficultyTemplate GetDifficulty(BattleZoneTemplate zone, UserProfile profile)
	{
		BattleDifficultyTemplate[] difficulties = Config.WorldConfig.difficulties;
		if (zone == null || profile == null || difficulties == null || difficulties.Length == 0)
		{
			return null;
		}
		int squadPower = profile.Troops.GetMaxSquadPower();
		float ratio = squadPower > 0 ? GetPower(zone) / (float)squadPower : float.MaxValue;
		return difficulties.Where(d => d != null && d.minPowerRatio <= ratio).OrderBy(d => d.minPowerRatio).LastOrDefault();
	}
}
