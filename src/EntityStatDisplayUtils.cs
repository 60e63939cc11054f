using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using com.torvinex.wolf.config;

/// <summary>
/// The stats shown for a building or troop. They are the template's configured stats, with its
/// health from hp, adjusted by the display settings (an entity's boosts). Damage of single and
/// splash kinds are sub stats of the damage category: unrolled they show one by one, otherwise
/// the category shows their sum and keeps them for a tooltip.
/// </summary>
public static class EntityStatDisplayUtils
{
	private static readonly Dictionary<string, string[]> subStatNames = new Dictionary<string, string[]>
	{
		{ EntityStatNames.DAMAGE, new[] { EntityStatNames.DAMAGE_SINGLE, EntityStatNames.DAMAGE_SPLASH } },
	};

	private static readonly ConditionalWeakTable<EntityStat, List<EntityStat>> subStats = new ConditionalWeakTable<EntityStat, List<EntityStat>>();

	/// <summary>
	/// The stats of a template in display order, health first; none for no template.
	/// </summary>
	public static List<EntityStat> GenerateStats(EntityTemplate template, EntityStatSettings settings = null)
	{
		var result = new List<EntityStat>();
		if (template == null)
		{
			return result;
		}
		if (settings == null)
		{
			settings = new EntityStatSettings();
		}

		string healthName = EntityStatNames.HEALTH_PREFIX + template.GetType().Name.Replace("Template", string.Empty).ToLower();
		if (template.hp > 0 || settings.EffHealthAdd > 0f)
		{
			result.Add(new EntityStat { name = healthName, value = template.hp + settings.EffHealthAdd, type = EntityStatType.Number });
		}

		var categories = new Dictionary<string, EntityStat>();
		if (template.stats != null)
		{
			foreach (EntityStat configured in template.stats)
			{
				if (configured == null || string.IsNullOrEmpty(configured.name) || configured.name == healthName)
				{
					continue;
				}
				var stat = new EntityStat { name = configured.name, value = configured.value * GetMultiplier(configured.name, settings), type = configured.type };

				string category = GetCategory(stat.name);
				if (category == null || settings.SubstatDisplay == EntityStatSettings.SubStateDisplayType.Unroll)
				{
					result.Add(stat);
					continue;
				}
				EntityStat categoryStat;
				if (!categories.TryGetValue(category, out categoryStat))
				{
					categoryStat = new EntityStat { name = category, value = 0f, type = stat.type };
					categories[category] = categoryStat;
					result.Add(categoryStat);
				}
				categoryStat.value += stat.value;
				if (settings.SubstatDisplay == EntityStatSettings.SubStateDisplayType.ToolTip)
				{
					subStats.GetOrCreateValue(categoryStat).Add(stat);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The template's stats named in statNames, in that order (all of them for null), each with
	/// its value at the first and at the top level of the template's path.
	/// </summary>
	public static List<EntityStatWithMinMax> GenerateStatsWithMinMaxLevels(EntityTemplate template, List<string> statNames, EntityStatSettings settings = null)
	{
		var result = new List<EntityStatWithMinMax>();
		List<EntityStat> current = GenerateStats(template, settings);
		List<EntityStat> min = GenerateStats(FindFirstLevel(template), settings);
		List<EntityStat> max = GenerateStats(EntityConfigUtils.FindMaxLevel(template), settings);

		IEnumerable<string> names = statNames != null ? statNames : current.ConvertAll(s => s.name);
		foreach (string name in names)
		{
			EntityStat stat = FindStat(current, name, false);
			if (stat != null)
			{
				result.Add(new EntityStatWithMinMax
				{
					current = stat,
					min = FindStat(min, name, false) ?? stat,
					max = FindStat(max, name, false) ?? stat,
				});
			}
		}
		return result;
	}

	/// <summary>
	/// The stat of that name; with searchSubStats a sub stat kept under a category counts too.
	/// Null when there is none.
	/// </summary>
	public static EntityStat FindStat(List<EntityStat> stats, string name, bool searchSubStats)
	{
		if (stats == null)
		{
			return null;
		}
		foreach (EntityStat stat in stats)
		{
			if (stat != null && stat.name == name)
			{
				return stat;
			}
		}
		if (searchSubStats)
		{
			foreach (EntityStat stat in stats)
			{
				List<EntityStat> subs;
				if (stat != null && subStats.TryGetValue(stat, out subs))
				{
					EntityStat sub = subs.Find(s => s.name == name);
					if (sub != null)
					{
						return sub;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Names of the stats whose value differs between the two lists, or that only one has, in the
	/// order of the second list then the first.
	/// </summary>
	public static List<string> GetChangedStatNames(List<EntityStat> before, List<EntityStat> after)
	{
		var changed = new List<string>();
		foreach (EntityStat stat in after)
		{
			EntityStat old = FindStat(before, stat.name, false);
			if (old == null || old.value != stat.value)
			{
				changed.Add(stat.name);
			}
		}
		foreach (EntityStat stat in before)
		{
			if (FindStat(after, stat.name, false) == null && !changed.Contains(stat.name))
			{
				changed.Add(stat.name);
			}
		}
		return changed;
	}

	public static string GetLocalisedName(EntityStat stat)
	{
		return stat == null ? string.Empty : Lang.Tran(stat.name);
	}

	/// <summary>
	/// Puts the sub stats kept under each category in the category's place.
	/// </summary>
	public static void UnrollSubStats(List<EntityStat> stats)
	{
		if (stats == null)
		{
			return;
		}
		for (int i = 0; i < stats.Count; i++)
		{
			List<EntityStat> subs;
			if (stats[i] != null && subStats.TryGetValue(stats[i], out subs) && subs.Count > 0)
			{
				stats.RemoveAt(i);
				stats.InsertRange(i, subs);
				i += subs.Count - 1;
			}
		}
	}

	/// <summary>
	/// One line per stat: "name: value".
	/// </summary>
	public static string CombinedStatsString(List<EntityStat> stats)
	{
		var text = new StringBuilder();
		foreach (EntityStat stat in stats)
		{
			AppendLine(text, GetLocalisedName(stat) + ": " + FormatValue(stat.value));
		}
		return text.ToString();
	}

	/// <summary>
	/// One line per stat of the current list, "name: value", followed by " > next value" where the
	/// next list holds a different value; stats only the next list has come after.
	/// </summary>
	public static string CombinedStatsString(List<EntityStat> current, List<EntityStat> next)
	{
		var text = new StringBuilder();
		foreach (EntityStat stat in current)
		{
			string line = GetLocalisedName(stat) + ": " + FormatValue(stat.value);
			EntityStat upgraded = FindStat(next, stat.name, false);
			if (upgraded != null && upgraded.value != stat.value)
			{
				line += " > " + FormatValue(upgraded.value);
			}
			AppendLine(text, line);
		}
		if (next != null)
		{
			foreach (EntityStat stat in next)
			{
				if (FindStat(current, stat.name, false) == null)
				{
					AppendLine(text, GetLocalisedName(stat) + ": > " + FormatValue(stat.value));
				}
			}
		}
		return text.ToString();
	}

	private static void AppendLine(StringBuilder text, string line)
	{
		if (text.Length > 0)
		{
			text.Append('\n');
		}
		text.Append(line);
	}

	private static string FormatValue(float value)
	{
		return StringUtils.AddCommasToNumber(value, value == (float)System.Math.Round(value) ? 0 : 1);
	}

	private static string GetCategory(string statName)
	{
		foreach (KeyValuePair<string, string[]> category in subStatNames)
		{
			if (System.Array.IndexOf(category.Value, statName) >= 0)
			{
				return category.Key;
			}
		}
		return null;
	}

	/// <summary>
	/// How the display settings scale a stat: damage and healing by the damage multiplier, the
	/// attack speed and walking speed by theirs.
	/// </summary>
	private static float GetMultiplier(string statName, EntityStatSettings settings)
	{
		if (statName == EntityStatNames.DPS || statName == EntityStatNames.DAMAGE || statName == EntityStatNames.DAMAGE_SINGLE
			|| statName == EntityStatNames.DAMAGE_SPLASH || statName == EntityStatNames.HEALING || statName == EntityStatNames.HEAL_PER_SEC)
		{
			return settings.EffDmgMulti;
		}
		if (statName == EntityStatNames.CAST_SPEED)
		{
			return settings.EffCastSpeedMulti;
		}
		if (statName == EntityStatNames.WALK_SPEED)
		{
			return settings.EffWalkSpeedMulti;
		}
		return 1f;
	}

	/// <summary>
	/// The first level of the template's path, or the template itself when it has no path.
	/// </summary>
	private static EntityTemplate FindFirstLevel(EntityTemplate template)
	{
		var troop = template as TroopTemplate;
		if (troop != null)
		{
			return EntityConfigUtils.FindTroopByPathAndLevel(troop.troopUpgradePath) ?? template;
		}
		var building = template as BuildingTemplate;
		if (building != null)
		{
			return EntityConfigUtils.FindBuildingByPathAndLevel(building.buildingUpgradePath) ?? template;
		}
		return template;
	}
}
