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
		Vector3 c = entity.CenterPosition;
		int w = Mathf.Max(1, building.width);
		int h = Mathf.Max(1, building.height);
		int x0 = Mathf.FloorToInt(c.x - w * 0.5f + 0.001f);
		int y0 = Mathf.FloorToInt(c.y - h * 0.5f + 0.001f);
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
}
