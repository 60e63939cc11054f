using System;
using UnityEngine;

/// <summary>
/// Which tiles troops may be deployed on: inside the world and clear of every building by one
/// tile. The map is worked out again when buildings come or go, at most once every
/// Setup.MaxDeployabilityGridCycle ticks.
/// </summary>
public class DeployabilityMap : TileWorldComponent
{
	private bool[,] deployable;
	private bool dirty = true;
	private int ticksSinceRefresh;

	public event Action Changed;

	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		world.Entities.Added += HandleEntitiesChanged;
		world.Entities.Removed += HandleEntitiesChanged;
	}

	private void HandleEntitiesChanged(TileEntity entity)
	{
		if (entity.TemplateAsBuilding != null)
		{
			dirty = true;
		}
	}

	public override void InitialEntitiesPopulated()
	{
		Refresh();
	}

	public override void Tick(float deltaTime)
	{
		ticksSinceRefresh++;
		if (dirty && ticksSinceRefresh >= Setup.MaxDeployabilityGridCycle)
		{
			Refresh();
		}
	}

	public bool IsDeployable(float x, float y)
	{
		if (deployable == null)
		{
			Refresh();
		}
		int ix = Mathf.FloorToInt(x);
		int iy = Mathf.FloorToInt(y);
		if (ix < 0 || iy < 0 || ix >= deployable.GetLength(0) || iy >= deployable.GetLength(1))
		{
			return false;
		}
		return deployable[ix, iy];
	}

	private void Refresh()
	{
		int w = Tiles.Width;
		int h = Tiles.Height;
		deployable = new bool[w, h];
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				deployable[x, y] = true;
			}
		}
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				if (Tiles.Get(x, y).IsBlocked)
				{
					for (int dx = -1; dx <= 1; dx++)
					{
						for (int dy = -1; dy <= 1; dy++)
						{
							int nx = x + dx;
							int ny = y + dy;
							if (nx >= 0 && ny >= 0 && nx < w && ny < h)
							{
								deployable[nx, ny] = false;
							}
						}
					}
				}
			}
		}
		dirty = false;
		ticksSinceRefresh = 0;
		if (Changed != null)
		{
			Changed();
		}
	}
}
