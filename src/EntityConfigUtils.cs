using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

/// <summary>
/// Looks up what the config says about buildings and troops: their levels along an upgrade path,
/// a troop's technique and its levels, and a few properties read from tags and counts.
/// </summary>
public static class EntityConfigUtils
{
	public const int FIRST_LEVEL = 1;

	/// <summary>
	/// The technique of a troop, shared by every level of its upgrade path; null when it has none.
	/// </summary>
	public static TechniqueTemplate GetTechnique(this TroopTemplate troop)
	{
		return troop != null && troop.troopUpgradePath != null ? troop.troopUpgradePath.technique : null;
	}

	/// <summary>
	/// The level of a technique with the given number, or null past its last level.
	/// </summary>
	public static TechniqueLevelTemplate GetTechniqueLevelTemplate(TechniqueTemplate technique, int level)
	{
		if (technique == null || technique.levels == null)
		{
			return null;
		}
		return technique.levels.FirstOrDefault(l => l != null && l.level == level);
	}

	public static TechniqueLevelTemplate GetNextTechniqueLevel(TechniqueLevelTemplate current, TechniqueTemplate technique)
	{
		return current == null ? null : GetTechniqueLevelTemplate(technique, current.level + 1);
	}

	/// <summary>
	/// The highest level number of a technique; 0 when it has no levels.
	/// </summary>
	public static int GetMaxLevelNumber(TechniqueTemplate technique)
	{
		if (technique == null || technique.levels == null || technique.levels.Length == 0)
		{
			return 0;
		}
		return technique.levels.Max(l => l == null ? 0 : l.level);
	}

	/// <summary>
	/// How the troop travels the home base in its vehicle form, through its identity; null when it
	/// walks.
	/// </summary>
	public static CanvasVehicleFormTemplate GetCanvasVehicleBehaviour(TroopTemplate troop)
	{
		if (troop == null || troop.troopUpgradePath == null || troop.troopUpgradePath.troopIdentity == null)
		{
			return null;
		}
		return troop.troopUpgradePath.troopIdentity.canvasVehicleBehaviour;
	}

	/// <summary>
	/// The troop's abilities that hurt enemies (heals, with negative damage, are left out), in
	/// their order of preference.
	/// </summary>
	public static AbilityTemplate[] GetAbilitiesVsEnemyTroops(this TroopTemplate troop)
	{
		if (troop == null || troop.abilities == null)
		{
			return new AbilityTemplate[0];
		}
		return troop.abilities.Where(a => a != null && a.range != null && (a.damage == null || a.damage.max >= 0f)).ToArray();
	}

	public static BuildingType GetBuildingType(this BuildingTemplate building)
	{
		return building != null ? building.type : BuildingType.UnknownBuildingType;
	}

	/// <summary>
	/// A building that troops must path around, rather than through, and whose fall may open a
	/// shorter route: walls, and buildings that say so.
	/// </summary>
	public static bool ObscuresPathFinding(this BuildingTemplate building)
	{
		return building != null && (building.obscuresPathFinding || IsWall(building));
	}

	public static bool IsWall(EntityTemplate template)
	{
		BuildingTemplate building = template as BuildingTemplate;
		return building != null && ArrayUtils.Contains(building.GetTags(), "wall");
	}

	public static bool ProvidesShuttles(BuildingTemplate building)
	{
		return building != null && building.providesShuttles != null && building.providesShuttles.Length > 0;
	}

	public static string GetName(EntityTemplate template)
	{
		return EntityTemplateCommonUtils.GetName(template);
	}

	/// <summary>
	/// The description key of a building; a variant with its own translated description (the
	/// building's key followed by "-" and the variant name) uses that.
	/// </summary>
	public static string GetDesc(BuildingTemplate building, string variantName)
	{
		string desc = EntityTemplateCommonUtils.GetDescription(building);
		if (!string.IsNullOrEmpty(variantName) && Lang.HasTran(desc + "-" + variantName))
		{
			return desc + "-" + variantName;
		}
		return desc;
	}

	public static string GetLevelString(int level)
	{
		return Lang.Tran("level-number", "level", level.ToString(), "Level [level]");
	}

	/// <summary>
	/// The building of a path at a level. Without an exact match, clamp gives the nearest level
	/// below (or the lowest there is); otherwise null.
	/// </summary>
	public static BuildingTemplate FindBuildingByPathAndLevel(BuildingUpgradePath path, int level = FIRST_LEVEL, bool clamp = true)
	{
		if (path == null)
		{
			return null;
		}
		return FindLevel(Config.Shared.buildings.Where(b => b != null && b.buildingUpgradePath_id == path.id), level, clamp, b => b.level);
	}

	/// <summary>
	/// The troop of a path at a level. Without an exact match, clamp gives the nearest level below
	/// (or the lowest there is); otherwise null.
	/// </summary>
	public static TroopTemplate FindTroopByPathAndLevel(TroopUpgradePath path, int level = FIRST_LEVEL, bool clamp = true)
	{
		if (path == null)
		{
			return null;
		}
		return FindLevel(Config.Shared.troops.Where(t => t != null && t.troopUpgradePath_id == path.id), level, clamp, t => t.level);
	}

	private static T FindLevel<T>(IEnumerable<T> levels, int level, bool clamp, System.Func<T, int> levelOf) where T : class
	{
		List<T> sorted = levels.OrderBy(levelOf).ToList();
		T exact = sorted.FirstOrDefault(t => levelOf(t) == level);
		if (exact != null || !clamp || sorted.Count == 0)
		{
			return exact;
		}
		T below = sorted.LastOrDefault(t => levelOf(t) < level);
		return below ?? sorted[0];
	}

	public static BuildingTemplate FindNextLevel(BuildingTemplate building)
	{
		return building == null ? null : FindBuildingByPathAndLevel(building.buildingUpgradePath, building.level + 1, false);
	}

	/// <summary>
	/// The next level of a troop, or null at the top of its path unless clamp is set (the top
	/// level then stands for its own next level).
	/// </summary>
	public static TroopTemplate FindNextLevel(TroopTemplate troop, bool clamp = false)
	{
		return troop == null ? null : FindTroopByPathAndLevel(troop.troopUpgradePath, troop.level + 1, clamp);
	}

	/// <summary>
	/// The next level of a building or troop on its upgrade path; null at the top or for anything
	/// else.
	/// </summary>
	public static EntityTemplate FindNextLevel(EntityTemplate template)
	{
		BuildingTemplate building = template as BuildingTemplate;
		if (building != null)
		{
			return FindNextLevel(building);
		}
		TroopTemplate troop = template as TroopTemplate;
		return troop != null ? FindNextLevel(troop) : null;
	}

	/// <summary>
	/// The highest level on the template's upgrade path; the template itself when it has no path.
	/// </summary>
	public static EntityTemplate FindMaxLevel(EntityTemplate template)
	{
		BuildingTemplate building = template as BuildingTemplate;
		if (building != null)
		{
			return Config.Shared.buildings.Where(b => b != null && b.buildingUpgradePath_id == building.buildingUpgradePath_id).OrderBy(b => b.level).LastOrDefault() ?? template;
		}
		TroopTemplate troop = template as TroopTemplate;
		if (troop != null)
		{
			return Config.Shared.troops.Where(t => t != null && t.troopUpgradePath_id == troop.troopUpgradePath_id).OrderBy(t => t.level).LastOrDefault() ?? template;
		}
		return template;
	}

	/// <summary>
	/// The same troop for another faction: the same level on the rival upgrade path when the
	/// troop's own faction is not the one asked for.
	/// </summary>
	public static TroopTemplate GetEquivalentTroopForFaction(TroopTemplate troop, FactionConfig faction)
	{
		if (troop == null || faction == null || troop.troopUpgradePath == null || troop.troopUpgradePath.troopIdentity == null)
		{
			return troop;
		}
		if (troop.troopUpgradePath.troopIdentity.faction == faction || troop.troopUpgradePath.rivalUpgradePath == null)
		{
			return troop;
		}
		return FindTroopByPathAndLevel(troop.troopUpgradePath.rivalUpgradePath, troop.level, false) ?? troop;
	}

	/// <summary>
	/// Orders troops as the roster shows them: by their identity's sort order, then by level.
	/// </summary>
	public static void Sort(List<TroopTemplate> troops)
	{
		if (troops == null)
		{
			return;
		}
		troops.Sort((a, b) =>
		{
			int orderA = a.troopUpgradePath != null && a.troopUpgradePath.troopIdentity != null ? a.troopUpgradePath.troopIdentity.sortOrder : int.MaxValue;
			int orderB = b.troopUpgradePath != null && b.troopUpgradePath.troopIdentity != null ? b.troopUpgradePath.troopIdentity.sortOrder : int.MaxValue;
			return orderA != orderB ? orderA.CompareTo(orderB) : a.level.CompareTo(b.level);
		});
	}

	/// <summary>
	/// Whether a troop class has the named extension set.
	/// </summary>
	public static bool HasExtension(this TroopClass troopClass, string key)
	{
		return troopClass != null && troopClass.extensions != null && troopClass.extensions.Any(e => e != null && e.key == key);
	}

	/// <summary>
	/// What is shown about the kind of building a template is; null when the config has nothing.
	/// </summary>
	public static BuildingInfoTemplate FindInfoTemplate(BuildingTemplate building)
	{
		if (building == null)
		{
			return null;
		}
		return Config.Shared.buildingInfos.FirstOrDefault(i => i != null && i.buildingUpgradePath_id == building.buildingUpgradePath_id);
	}
}
