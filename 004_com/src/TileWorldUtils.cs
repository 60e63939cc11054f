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
}
