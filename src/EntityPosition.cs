using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where an entity is: its centre in tile units (x and y on the ground, z the height), the way it
/// faces, and the tiles its body blocks. Buildings block the tiles under their footprint; ground
/// troops are pushed apart by the world's decollider.
/// </summary>
public class EntityPosition : EntityComponent
{
	private Vector3 center;
	private Vector3 facing = new Vector3(1f, 0f, 0f);
	private Vector3 lastFacing = Vector3.zero;
	private bool flyingOverride;
	private bool placedInTiles;
	private bool inDecollider;
	private Vector3 collisionForce;

	public Vector3 Center
	{
		get { return center; }
	}

	/// <summary>
	/// The unit direction the entity faces on the ground plane.
	/// </summary>
	public Vector3 Facing
	{
		get { return facing; }
	}

	/// <summary>
	/// The facing before the last turn; zero until the entity has turned once.
	/// </summary>
	public Vector3 LastFacing
	{
		get { return lastFacing; }
	}

	public TilePosition Tile
	{
		get { return new TilePosition(Mathf.FloorToInt(center.x), Mathf.FloorToInt(center.y)); }
	}

	public float PhysicalRadius
	{
		get { return Template != null ? EntityTemplateCommonUtils.GetPhysicalRadius(Template) : 0f; }
	}

	public float FlightHeight
	{
		get { return TemplateAsTroop != null ? TroopUtils.GetFlightHeight(TemplateAsTroop) : 0f; }
	}

	/// <summary>
	/// Flying entities (by template or while a navigation overrides it) do not collide on the
	/// ground.
	/// </summary>
	public bool IsFlying
	{
		get { return flyingOverride || FlightHeight > 0f; }
	}

	public void SetFlyingOverride(bool flying)
	{
		flyingOverride = flying;
	}

	public void SetCenterPosition(Vector3 position)
	{
		bool moved = center != position;
		center = position;
		if (moved && placedInTiles && World != null)
		{
			World.Tiles.Move(Entity);
		}
	}

	public void Translate(Vector3 delta)
	{
		SetCenterPosition(center + delta);
	}

	/// <summary>
	/// Moves by delta, then pushes the entity out of whatever it now overlaps among the kinds
	/// asked for.
	/// </summary>
	public void TranslateWithCollisions(Vector3 delta, bool withBuildings, bool withWalls, bool withTroops)
	{
		Translate(delta);
		if (IsFlying)
		{
			return;
		}
		collisionForce = Vector3.zero;
		CalCollisionForces(withBuildings, withWalls, false, withTroops, null);
		if (collisionForce != Vector3.zero)
		{
			Translate(collisionForce);
			collisionForce = Vector3.zero;
		}
	}

	public void FacePosition(Vector3 target)
	{
		Vector3 d = target - center;
		d.z = 0f;
		if (d.sqrMagnitude > 0.0001f)
		{
			SetFacing(d.normalized);
		}
	}

	public void FaceToTarget()
	{
		TileEntity target = TargetEntity;
		if (target != null)
		{
			FacePosition(target.CenterPosition);
		}
	}

	public void SetFacing(Vector3 direction)
	{
		if (direction != facing)
		{
			lastFacing = facing;
			facing = direction;
		}
	}

	/// <summary>
	/// True when point is within range of the centre on the ground plane.
	/// </summary>
	public bool IsInRange(Vector3 point, float range)
	{
		float dx = point.x - center.x;
		float dy = point.y - center.y;
		return dx * dx + dy * dy <= range * range;
	}

	/// <summary>
	/// Distance from point to the entity's outer edge: its footprint for a building, its radius
	/// otherwise; 0 inside.
	/// </summary>
	public float GetDistanceFromOuter(Vector3 point)
	{
		if (TemplateAsBuilding != null)
		{
			float halfW = TemplateAsBuilding.width * 0.5f;
			float halfH = TemplateAsBuilding.height * 0.5f;
			float dx = Mathf.Max(0f, Mathf.Abs(point.x - center.x) - halfW);
			float dy = Mathf.Max(0f, Mathf.Abs(point.y - center.y) - halfH);
			return (float)System.Math.Sqrt(dx * dx + dy * dy);
		}
		float d = new Vector2(point.x - center.x, point.y - center.y).magnitude - PhysicalRadius;
		return Mathf.Max(0f, d);
	}

	/// <summary>
	/// Called when the entity joins its world's entities: buildings take their tiles, ground
	/// troops join the decollider.
	/// </summary>
	public void OnAddedToWorld()
	{
		if (!placedInTiles)
		{
			placedInTiles = true;
			World.Tiles.Place(Entity);
		}
		if (TemplateAsTroop != null && !inDecollider && FlightHeight <= 0f)
		{
			inDecollider = true;
			World.Decollider.Add(this);
		}
	}

	public override void OnRemoved()
	{
		if (placedInTiles && World != null)
		{
			placedInTiles = false;
			World.Tiles.Remove(Entity);
		}
		if (inDecollider && World != null)
		{
			inDecollider = false;
			World.Decollider.Remove(this);
		}
	}

	/// <summary>
	/// Sums the pushes needed to get this entity out of the things it overlaps. Pairs already in
	/// done were handled from the other side (which pushed both), so they are skipped.
	/// </summary>
	public void CalCollisionForces(bool withBuildings, bool withWalls, bool withFlyers, bool withTroops, HashSet<TileEntity> done)
	{
		if (Entity.IsRemoved || (IsFlying && !withFlyers))
		{
			return;
		}
		float radius = PhysicalRadius;
		if (withTroops || withFlyers)
		{
			List<TileEntity> entities = World.Entities.Entities;
			for (int i = 0; i < entities.Count; i++)
			{
				TileEntity other = entities[i];
				if (other == Entity || other.IsRemoved || other.TemplateAsTroop == null || (done != null && done.Contains(other)))
				{
					continue;
				}
				EntityPosition otherPos = other.Position;
				if (otherPos.IsFlying ? !withFlyers : !withTroops)
				{
					continue;
				}
				float minDist = radius + otherPos.PhysicalRadius;
				Vector3 d = center - otherPos.center;
				d.z = 0f;
				float sqr = d.sqrMagnitude;
				if (minDist <= 0f || sqr >= minDist * minDist)
				{
					continue;
				}
				float dist = (float)System.Math.Sqrt(sqr);
				// Entities on the same spot are split along a fixed axis, so the result does not
				// depend on anything outside the simulation.
				Vector3 dir = dist > 0.0001f ? d / dist : (Entity.Id < other.Id ? new Vector3(1f, 0f, 0f) : new Vector3(-1f, 0f, 0f));
				Vector3 push = dir * ((minDist - dist) * 0.5f);
				collisionForce += push;
				if (done != null)
				{
					otherPos.collisionForce -= push;
				}
			}
		}
		if (withBuildings || withWalls)
		{
			TileContainer tile = Tiles.Get(center.x, center.y);
			if (tile != null)
			{
				for (int i = 0; i < tile.EntitiesByBlock.Count; i++)
				{
					TileEntity block = tile.EntitiesByBlock[i];
					bool wall = block.IsWall();
					if ((wall && withWalls) || (!wall && withBuildings))
					{
						collisionForce += block.Position.GetPushOut(center, radius);
					}
				}
			}
		}
	}

	/// <summary>
	/// The shortest move that takes a circle at point out of this building's footprint.
	/// </summary>
	public Vector3 GetPushOut(Vector3 point, float radius)
	{
		if (TemplateAsBuilding == null)
		{
			return Vector3.zero;
		}
		float halfW = TemplateAsBuilding.width * 0.5f + radius;
		float halfH = TemplateAsBuilding.height * 0.5f + radius;
		float dx = point.x - center.x;
		float dy = point.y - center.y;
		float overlapX = halfW - Mathf.Abs(dx);
		float overlapY = halfH - Mathf.Abs(dy);
		if (overlapX <= 0f || overlapY <= 0f)
		{
			return Vector3.zero;
		}
		if (overlapX < overlapY)
		{
			return new Vector3(dx >= 0f ? overlapX : -overlapX, 0f, 0f);
		}
		return new Vector3(0f, dy >= 0f ? overlapY : -overlapY, 0f);
	}

	/// <summary>
	/// Applies the pushes summed this tick; they are applied whole, as the overlap they undo does
	/// not grow with time.
	/// </summary>
	public void ApplyCollisionForces(float deltaTime)
	{
		if (collisionForce != Vector3.zero)
		{
			Translate(collisionForce);
			collisionForce = Vector3.zero;
		}
	}
}
