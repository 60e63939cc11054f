using System;
using System.Collections.Generic;
using com.torvinex.wolf.model;

/// <summary>
/// Counted statistics of the player (battles won, buildings upgraded ...), by stat id. Listeners
/// hear before any stat changes, so they can compare before and after (quests do).
/// </summary>
public class PlayerStats
{
	readonly Dictionary<string, long> stats = new Dictionary<string, long>();

	public event Action PreStatChange;

	public long GetStat(string id)
	{
		long value;
		return id != null && stats.TryGetValue(id, out value) ? value : 0;
	}

	public void SetStat(string id, long value)
	{
		if (string.IsNullOrEmpty(id) || GetStat(id) == value) {
			return;
		}
		if (PreStatChange != null) {
			PreStatChange();
		}
		stats[id] = value;
	}

	public void AddStat(string id, long delta)
	{
		if (delta != 0) {
			SetStat(id, GetStat(id) + delta);
		}
	}

	public void PopulateFromTOs(PlayerStatTO[] tos)
	{
		stats.Clear();
		if (tos == null) {
			return;
		}
		foreach (var to in tos) {
			if (to != null && !string.IsNullOrEmpty(to.id)) {
				stats[to.id] = to.value;
			}
		}
	}

	public PlayerStatTO[] PopulateToTOs()
	{
		var list = new List<PlayerStatTO>();
		foreach (var pair in stats) {
			list.Add(new PlayerStatTO { id = pair.Key, value = pair.Value });
		}
		return list.ToArray();
	}
}
