using UnityEngine;

/// <summary>
/// How one troop's path is searched on the tile map: what each tile costs it to cross. Walls cost
/// a troop the time it takes to break through them (defenders, inside their own base, walk round
/// them); other buildings, except the one it is going for, cost more still, so troops go round
/// them. Tiles other troops already plan to cross cost a little more, so troops spread out, and
/// each troop's seed adds its own small preference between equal routes. On a first pass for a
/// troop that must see its target, walls cannot be crossed at all.
/// </summary>
public class TroopPathFinderControls
{
	public const float DIAGONAL_COST = 1.41421356f;
	public const float WALL_COST = 8f;
	public const float BUILDING_COST = 30f;
	public const float PLANNED_STEP_COST = 0.1f;
	public const float SEED_COST = 0.05f;

	public readonly TileEntity Entity;
	public readonly int Seed;
	public readonly bool FirstPass;
	public readonly bool IsDefender;

	public TroopPathFinderControls(TileEntity entity, int seed, bool firstPass, bool isDefender)
	{
		Entity = entity;
		Seed = seed;
		FirstPass = firstPass;
		IsDefender = isDefender;
	}

	/// <summary>
	/// The cost of stepping onto a tile, diagonally or not; a negative cost means it cannot be
	/// crossed.
	/// </summary>
	public float GetStepCost(TileContainer tile, bool diagonal)
	{
		float cost = diagonal ? DIAGONAL_COST : 1f;
		TileEntity target = Entity != null ? Entity.TargetEntity : null;
		TileEntity wall = tile.GetWallSegment();
		if (wall != null && wall != target)
		{
			if (FirstPass || IsDefender)
			{
				return -1f;
			}
			cost += WALL_COST;
		}
		TileEntity building = tile.GetContainedBuilding();
		if (building != null && building != target)
		{
			cost += BUILDING_COST;
		}
		cost += tile.RobotPathSteps * PLANNED_STEP_COST;
		cost += SEED_COST * Jitter(tile.x, tile.y);
		return cost;
	}

	/// <summary>
	/// A fixed value in [0, 1) for a tile and this troop's seed.
	/// </summary>
	private float Jitter(int x, int y)
	{
		unchecked
		{
			int h = Seed;
			h = h * 31 + x * 73856093;
			h = h * 31 + y * 19349663;
			h ^= h >> 13;
			h *= 0x5bd1e995;
			h ^= h >> 15;
			return (h & 0xffff) / 65536f;
		}
	}
}
