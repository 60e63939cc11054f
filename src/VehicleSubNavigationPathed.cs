using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives an entity over the ground to a target along a route found on the tile map, going round
/// buildings and breaking through no walls, instead of straight there.
/// </summary>
public class VehicleSubNavigationPathed : VehicleSubNavigation
{
	public override void SetTargetPosition(Vector3 target)
	{
		TileWorld world = Entity.World;
		List<Vector2> route = world != null ? world.Tiles.FindPath(Entity.CenterPosition, new Vector2(target.x, target.y), new TroopPathFinderControls(Entity, Entity.Id, false, true)) : null;
		if (route == null || route.Count == 0)
		{
			base.SetTargetPosition(target);
			return;
		}
		base.SetTargetPosition(new Vector3(route[0].x, route[0].y, target.z));
		for (int i = 1; i < route.Count; i++)
		{
			AppendTargetPosition(new Vector3(route[i].x, route[i].y, target.z));
		}
	}
}
