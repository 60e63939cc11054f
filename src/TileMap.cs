using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The world's tile grid, Setup.Width by Setup.Height. Buildings take the tiles under their
/// footprint (centred on their position); range searches go over the world's entities. Searches
/// for targets are rationed to a few per tick, so many defences do not all search at once.
/// </summary>
public class TileMap : TileWorldComponent
{
	public const int SEARCHES_PER_TICK = 8;

	private TileContainer[,] tiles;
	private readonly Dictionary<TileEntity, List<TileContainer>> footprints = new Dictionary<TileEntity, List<TileContainer>>();
	private int searchesThisTick;

	public int Width { get; private set; }
	public int Height { get; private set; }

	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		Width = Mathf.Max(1, world.Setup.Width);
		Height = Mathf.Max(1, world.Setup.Height);
		tiles = new TileContainer[Width, Height];
		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				tiles[x, y] = new TileContainer(x, y);
			}
		}
	}

	public override void Tick(float deltaTime)
	{
		searchesThisTick = 0;
	}

	/// <summary>
	/// The tile under a point, or null outside the world.
	/// </summary>
	public TileContainer Get(float x, float y)
	{
		int ix = Mathf.FloorToInt(x);
		int iy = Mathf.FloorToInt(y);
		if (ix < 0 || iy < 0 || ix >= Width || iy >= Height)
		{
			return null;
		}
		return tiles[ix, iy];
	}

	/// <summary>
	/// Puts a building on the tiles of its footprint; other entities take no tiles.
	/// </summary>
	public void Place(TileEntity entity)
	{
		BuildingTemplate building = entity.TemplateAsBuilding;
		if (building == null || footprints.ContainsKey(entity))
		{
			return;
		}
		List<TileContainer> covered = new List<TileContainer>();
		Vector3 center = entity.CenterPosition;
		int w = Mathf.Max(1, building.width);
		int h = Mathf.Max(1, building.height);
		int x0 = Mathf.FloorToInt(center.x - w * 0.5f + 0.001f);
		int y0 = Mathf.FloorToInt(center.y - h * 0.5f + 0.001f);
		for (int x = x0; x < x0 + w; x++)
		{
			for (int y = y0; y < y0 + h; y++)
			{
				TileContainer tile = Get(x, y);
				if (tile != null)
				{
					tile.EntitiesByBlock.Add(entity);
					covered.Add(tile);
				}
			}
		}
		footprints[entity] = covered;
	}

	public void Remove(TileEntity entity)
	{
		List<TileContainer> covered;
		if (footprints.TryGetValue(entity, out covered))
		{
			foreach (TileContainer tile in covered)
			{
				tile.EntitiesByBlock.Remove(entity);
			}
			footprints.Remove(entity);
		}
	}

	public void Move(TileEntity entity)
	{
		if (footprints.ContainsKey(entity))
		{
			Remove(entity);
			Place(entity);
		}
	}

	public bool HasCycleToSearchEntity()
	{
		return searchesThisTick < SEARCHES_PER_TICK;
	}

	public void SearchedEntity()
	{
		searchesThisTick++;
	}

	public void ForEachEntityInRange(Vector3 center, FloatRange range, Func<TileEntity, float, bool> callback, bool targetableOnly, float radius = 0f)
	{
		ForEachEntityInRange(center, range != null ? range.min : 0f, range != null ? range.max : 0f, callback, targetableOnly, radius);
	}

	/// <summary>
	/// Calls back, in the order of the world's entities, each entity whose edge is between minRange and
	/// maxRange from the edge of a body of the given radius at center; the callback gets the
	/// distance and returns false to stop.
	/// </summary>
	public void ForEachEntityInRange(Vector3 center, float minRange, float maxRange, Func<TileEntity, float, bool> callback, bool targetableOnly, float radius = 0f)
	{
		List<TileEntity> entities = World.Entities.Entities;
		for (int i = 0; i < entities.Count; i++)
		{
			TileEntity other = entities[i];
			if (other.IsRemoved || (targetableOnly && !other.Targetable) || (other.TemplateAsBuilding == null && other.TemplateAsTroop == null))
			{
				continue;
			}
			float distance = Mathf.Max(0f, other.Position.GetDistanceFromOuter(center) - radius);
			if (distance < minRange || distance > maxRange)
			{
				continue;
			}
			if (!callback(other, distance))
			{
				return;
			}
		}
	}

	/// <summary>
	/// The cheapest route over the tiles from a point to a point, as the controls price the tiles:
	/// the centres of the tiles crossed, starting with the tile of from and ending with to itself.
	/// Null when to cannot be reached (or lies outside the world).
	/// </summary>
	public List<Vector2> FindPath(Vector3 from, Vector2 to, TroopPathFinderControls controls)
	{
		TileContainer start = Get(Mathf.Clamp(from.x, 0f, Width - 0.01f), Mathf.Clamp(from.y, 0f, Height - 0.01f));
		TileContainer goal = Get(Mathf.Clamp(to.x, 0f, Width - 0.01f), Mathf.Clamp(to.y, 0f, Height - 0.01f));
		if (start == null || goal == null)
		{
			return null;
		}
		int count = Width * Height;
		float[] costSoFar = new float[count];
		int[] cameFrom = new int[count];
		bool[] closed = new bool[count];
		for (int i = 0; i < count; i++)
		{
			costSoFar[i] = float.MaxValue;
			cameFrom[i] = -1;
		}
		int startIndex = start.x * Height + start.y;
		int goalIndex = goal.x * Height + goal.y;
		costSoFar[startIndex] = 0f;
		// Open tiles by estimated total cost; ties go to the lower tile index, so the same
		// question always gets the same route.
		SortedSet<KeyValuePair<float, int>> open = new SortedSet<KeyValuePair<float, int>>(Comparer<KeyValuePair<float, int>>.Create((a, b) =>
			a.Key != b.Key ? a.Key.CompareTo(b.Key) : a.Value.CompareTo(b.Value)));
		open.Add(new KeyValuePair<float, int>(Heuristic(start.x, start.y, goal), startIndex));
		while (open.Count > 0)
		{
			KeyValuePair<float, int> current = open.Min;
			open.Remove(current);
			int index = current.Value;
			if (closed[index])
			{
				continue;
			}
			if (index == goalIndex)
			{
				break;
			}
			closed[index] = true;
			int cx = index / Height;
			int cy = index % Height;
			for (int dx = -1; dx <= 1; dx++)
			{
				for (int dy = -1; dy <= 1; dy++)
				{
					if (dx == 0 && dy == 0)
					{
						continue;
					}
					int nx = cx + dx;
					int ny = cy + dy;
					if (nx < 0 || ny < 0 || nx >= Width || ny >= Height)
					{
						continue;
					}
					int next = nx * Height + ny;
					if (closed[next])
					{
						continue;
					}
					bool diagonal = dx != 0 && dy != 0;
					float step = controls.GetStepCost(tiles[nx, ny], diagonal);
					if (step < 0f)
					{
						continue;
					}
					// A diagonal step may not cut the corner of a tile that cannot be crossed.
					if (diagonal && (controls.GetStepCost(tiles[cx + dx, cy], false) < 0f || controls.GetStepCost(tiles[cx, cy + dy], false) < 0f))
					{
						continue;
					}
					float cost = costSoFar[index] + step;
					if (cost < costSoFar[next])
					{
						costSoFar[next] = cost;
						cameFrom[next] = index;
						open.Add(new KeyValuePair<float, int>(cost + Heuristic(nx, ny, goal), next));
					}
				}
			}
		}
		if (cameFrom[goalIndex] == -1 && goalIndex != startIndex)
		{
			return null;
		}
		List<Vector2> path = new List<Vector2>();
		for (int i = goalIndex; i != -1; i = cameFrom[i])
		{
			path.Add(new Vector2(i / Height + 0.5f, i % Height + 0.5f));
		}
		path.Reverse();
		path[path.Count - 1] = to;
		return path;
	}

	private static float Heuristic(int x, int y, TileContainer goal)
	{
		int dx = Mathf.Abs(goal.x - x);
		int dy = Mathf.Abs(goal.y - y);
		return Mathf.Max(dx, dy) + (TroopPathFinderControls.DIAGONAL_COST - 1f) * Mathf.Min(dx, dy);
	}
}
