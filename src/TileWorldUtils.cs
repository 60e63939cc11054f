using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Questions asked of a tile world from outside it.
/// </summary>
public static class TileWorldUtils
{
	/// <summary>
	/// Standing buildings of the world on the upgrade path.
	/// </summary>
	public static int CountBuildingsByUpgradePath(TileWorld world, string upgradePathId)
	{
		int count = 0;
		if (world == null)
		{
			return 0;
		}
		foreach (TileEntity entity in world.Entities.Entities)
		{
			BuildingTemplate t = entity.TemplateAsBuilding;
			if (!entity.IsRemoved && t != null && t.buildingUpgradePath != null && t.buildingUpgradePath.id == upgradePathId)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The tile nearest to a ground point of the view where building fits, searching outwards
	/// ring by ring; (-1, -1) when it fits nowhere. The position is the building's centre tile.
	/// </summary>
	public static TilePosition FindFreeSpaceToFit(TileWorld world, Vector3 groundPoint, BuildingTemplate building)
	{
		WorldEditor editor = world.Editor;
		int w = Mathf.Max(1, building.width);
		int h = Mathf.Max(1, building.height);
		int cx = Mathf.FloorToInt(groundPoint.x);
		int cy = Mathf.FloorToInt(groundPoint.z);
		int maxRing = Mathf.Max(world.Setup.Width, world.Setup.Height);
		for (int ring = 0; ring <= maxRing; ring++)
		{
			for (int dx = -ring; dx <= ring; dx++)
			{
				for (int dy = -ring; dy <= ring; dy++)
				{
					if (Mathf.Abs(dx) != ring && Mathf.Abs(dy) != ring)
					{
						continue;
					}
					int x = cx + dx;
					int y = cy + dy;
					Vector3 center = new Vector3(x + (w % 2) * 0.5f, y + (h % 2) * 0.5f, 0f);
					if (editor != null ? editor.IsFree(center, w, h, null) : IsFree(world, center, w, h))
					{
						return new TilePosition(x, y);
					}
				}
			}
		}
		return new TilePosition(-1, -1);
	}

	private static bool IsFree(TileWorld world, Vector3 center, int w, int h)
	{
		int x0 = Mathf.FloorToInt(center.x - w * 0.5f + 0.001f);
		int y0 = Mathf.FloorToInt(center.y - h * 0.5f + 0.001f);
		for (int x = x0; x < x0 + w; x++)
		{
			for (int y = y0; y < y0 + h; y++)
			{
				TileContainer tile = world.Tiles.Get(x, y);
				if (tile == null || tile.IsBlocked)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The first wall (when checkWalls) or other building (when checkBuildings) met on the
	/// straight line from a point to a point, other than ignore; null when the way is clear. The
	/// line is sampled every quarter tile.
	/// </summary>
	public static TileEntity IsPathBlocked(Vector3 from, Vector2 to, TileWorld world, TileEntity ignore, bool checkWalls, bool checkBuildings)
	{
		Vector2 start = new Vector2(from.x, from.y);
		float length = (to - start).magnitude;
		int samples = Mathf.Max(1, Mathf.CeilToInt(length * 4f));
		for (int i = 0; i <= samples; i++)
		{
			Vector2 p = Vector2.Lerp(start, to, i / (float)samples);
			TileContainer tile = world.Tiles.Get(p.x, p.y);
			if (tile == null)
			{
				continue;
			}
			if (checkWalls)
			{
				TileEntity wall = tile.GetWallSegment();
				if (wall != null && wall != ignore)
				{
					return wall;
				}
			}
			if (checkBuildings)
			{
				TileEntity building = tile.GetContainedBuilding();
				if (building != null && building != ignore)
				{
					return building;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Whether the attacking troops earned experience in the battle: some were deployed and the
	/// destruction was worth some.
	/// </summary>
	public static bool BattleGaveXP(TileWorld world)
	{
		if (world == null || ResourceDistributionUtils.CalculateDestructionXP(world) <= 0)
		{
			return false;
		}
		InputRecorder recorder = world.FindComponent<InputRecorder>();
		return recorder != null && recorder.Inputs.Exists(i => i.type == com.torvinex.wolf.model.PlayerInputTO.Type.DeployTroop);
	}

	/// <summary>
	/// What reaching the next castle level opens up for a player.
	/// </summary>
	public static List<BuildingCastleUnlock> FindBuildingsUnlocked(PlayerProfile profile)
	{
		int level = profile != null ? profile.CastleLevel : 0;
		return FindBuildingsUnlocked(level, level + 1);
	}

	/// <summary>
	/// What going from one castle level to another opens up, for each kind of building other than
	/// the castle that gains either more buildings or a higher level. A building level needs the
	/// castle level its requirement names (all of a combinator's).
	/// </summary>
	public static List<BuildingCastleUnlock> FindBuildingsUnlocked(int fromCastleLevel, int toCastleLevel)
	{
		List<BuildingCastleUnlock> unlocks = new List<BuildingCastleUnlock>();
		foreach (BuildingUpgradePath path in Config.Shared.buildingUpgradePaths)
		{
			if (path == null)
			{
				continue;
			}
			BuildingTemplate before = null;
			BuildingTemplate after = null;
			bool isCastle = false;
			foreach (BuildingTemplate building in Config.Shared.buildings)
			{
				if (building == null || building.buildingUpgradePath_id != path.id)
				{
					continue;
				}
				isCastle |= building.type == BuildingType.Castle;
				int needed = GetCastleLevelNeeded(building.requirement);
				if (needed <= fromCastleLevel && (before == null || building.level > before.level))
				{
					before = building;
				}
				if (needed <= toCastleLevel && (after == null || building.level > after.level))
				{
					after = building;
				}
			}
			if (isCastle || after == null)
			{
				continue;
			}
			int countBefore = path.maximumPerCastleLevel.ElementAtClamped(fromCastleLevel);
			int countAfter = path.maximumPerCastleLevel.ElementAtClamped(toCastleLevel);
			bool changedLevel = before == null || after.level > before.level;
			if (countAfter > countBefore || changedLevel)
			{
				unlocks.Add(new BuildingCastleUnlock
				{
					template = after,
					AddCount = countAfter - countBefore,
					IsNew = countBefore <= 0 && countAfter > 0,
					ChangedLevel = changedLevel,
				});
			}
		}
		return unlocks;
	}

	private static int GetCastleLevelNeeded(RequirementTemplate requirement)
	{
		CastleLevelRequirement castle = requirement as CastleLevelRequirement;
		if (castle != null)
		{
			return castle.minCastleLevel;
		}
		RequirementCombinator combinator = requirement as RequirementCombinator;
		int needed = 0;
		if (combinator != null && combinator.requirements != null)
		{
			foreach (RequirementTemplate part in combinator.requirements)
			{
				needed = Mathf.Max(needed, GetCastleLevelNeeded(part));
			}
		}
		return needed;
	}
}
