using UnityEngine;

/// <summary>
/// Answers whether walls stand between two points of a battle world; peaceful worlds have none.
/// </summary>
public class WorldLineOfSightTracker : TileWorldComponent
{
	/// <summary>
	/// True when no wall tile lies on the straight line from from to to, walked in half-tile
	/// steps.
	/// </summary>
	public bool HasLineOfSight(Vector3 from, Vector3 to)
	{
		Vector3 d = to - from;
		d.z = 0f;
		int steps = Mathf.CeilToInt(d.magnitude * 2f);
		for (int i = 1; i < steps; i++)
		{
			Vector3 p = from + d * ((float)i / steps);
			TileContainer tile = Tiles.Get(p.x, p.y);
			if (tile != null && tile.GetWallSegment() != null)
			{
				return false;
			}
		}
		return true;
	}
}
