using System.Collections.Generic;

/// <summary>
/// One tile of the world grid: the buildings whose footprint covers it, and how many troop paths
/// plan to step on it.
/// </summary>
public class TileContainer
{
	public readonly int x;
	public readonly int y;

	/// <summary>
	/// Entities blocking this tile with their body: buildings, walls and obstacles.
	/// </summary>
	public readonly List<TileEntity> EntitiesByBlock = new List<TileEntity>();

	public int RobotPathSteps { get; private set; }

	public TileContainer(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public void AddRobotPathStep()
	{
		RobotPathSteps++;
	}

	public void RemoveRobotPathStep()
	{
		if (RobotPathSteps > 0)
		{
			RobotPathSteps--;
		}
	}

	/// <summary>
	/// Any standing building on the tile, walls included.
	/// </summary>
	public TileEntity GetBuilding()
	{
		for (int i = 0; i < EntitiesByBlock.Count; i++)
		{
			TileEntity e = EntitiesByBlock[i];
			if (!e.IsRemoved && e.Building != null)
			{
				return e;
			}
		}
		return null;
	}

	/// <summary>
	/// A standing building on the tile that is not a wall.
	/// </summary>
	public TileEntity GetContainedBuilding()
	{
		for (int i = 0; i < EntitiesByBlock.Count; i++)
		{
			TileEntity e = EntitiesByBlock[i];
			if (!e.IsRemoved && e.TemplateAsBuilding != null && !e.IsWall())
			{
				return e;
			}
		}
		return null;
	}

	public TileEntity GetWallSegment()
	{
		for (int i = 0; i < EntitiesByBlock.Count; i++)
		{
			TileEntity e = EntitiesByBlock[i];
			if (!e.IsRemoved && e.IsWall())
			{
				return e;
			}
		}
		return null;
	}

	/// <summary>
	/// Whatever blocks the tile: wall, building or obstacle.
	/// </summary>
	public TileEntity GetWallOrBuildingOrObstacle()
	{
		for (int i = 0; i < EntitiesByBlock.Count; i++)
		{
			if (!EntitiesByBlock[i].IsRemoved)
			{
				return EntitiesByBlock[i];
			}
		}
		return null;
	}

	public bool IsBlocked
	{
		get { return GetWallOrBuildingOrObstacle() != null; }
	}

	public override string ToString()
	{
		return "[Tile " + x + "," + y + "]";
	}
}
