/*
 * Defines entity stat keys and builds a template's default stat list: a health key from its
 * runtime type, then heal per second, DPS, range and walk speed, in that order.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public static class EntityStatNames
{
	public static string HEALTH_PREFIX = "stat-health-";
	public static string WALK_SPEED = "stat-speed";
	public static string CAST_SPEED = "stats-att-speed";

	public static string DPS = "stats-att-dps";
	public static string DAMAGE = "stats-cat-damage";
	public static string DAMAGE_SINGLE = "stats-att-dmg";
	public static string DAMAGE_SPLASH = "stats-att-splashdmg";
	public static string RANGE = "stats-att-range";
	public static string HEALING = "stats-att-heal";
	public static string HEAL_PER_SEC = "stats-att-healpersec";

	public static List<string> GetDefaultStats(EntityTemplate template)
	{
		var stats = new List<string>();
		// For a runtime type named TowerTemplate this gives stat-health-tower; every occurrence of
		// Template is removed before lowercasing.
		stats.Add(HEALTH_PREFIX + template.GetType().Name.Replace("Template", string.Empty).ToLower());
		stats.Add(HEAL_PER_SEC);
		stats.Add(DPS);
		stats.Add(RANGE);
		stats.Add(WALK_SPEED);
		return stats;
	}
}
