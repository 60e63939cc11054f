using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Moves an entity in a vehicle along a list of points, at the vehicle's speed, facing the way it
/// goes: the part of a navigation that drives, while the navigation decides where to. A point
/// counts as reached within a tenth of a tile. The entity's speed comes from its template, or
/// from the technique it drives for.
/// </summary>
public class VehicleSubNavigation
{
	public const float REACH_DISTANCE = 0.1f;

	protected TileEntity Entity;
	protected TechniqueTemplate Technique;
	protected readonly List<Vector3> path = new List<Vector3>();
	protected float speed = 1f;
	protected Vector3 velocity;
	private bool hadTarget;

	public virtual void Init(TileEntity entity)
	{
		Entity = entity;
		float templateSpeed = entity.Template.GetSpeed();
		speed = templateSpeed > 0f ? templateSpeed : 1f;
	}

	public virtual void SetTechnique(TechniqueTemplate technique)
	{
		Technique = technique;
		TechniqueWarrior warrior = technique as TechniqueWarrior;
		if (warrior != null && warrior.moveSpeed > 0f)
		{
			speed = warrior.moveSpeed;
		}
	}

	/// <summary>
	/// Drives to target, leaving the points it was going to.
	/// </summary>
	public virtual void SetTargetPosition(Vector3 target)
	{
		path.Clear();
		path.Add(target);
		hadTarget = true;
	}

	public void AppendTargetPosition(Vector3 target)
	{
		path.Add(target);
		hadTarget = true;
	}

	public void ClearPath()
	{
		path.Clear();
	}

	/// <summary>
	/// Keeps only the point being driven to, so new points follow straight after it.
	/// </summary>
	public void CutPathAtCurrent()
	{
		if (path.Count > 1)
		{
			path.RemoveRange(1, path.Count - 1);
		}
	}

	public bool HasReachedEndOfPath()
	{
		return path.Count == 0;
	}

	/// <summary>
	/// Whether the last point it was given has been reached.
	/// </summary>
	public bool TargetReached()
	{
		return hadTarget && path.Count == 0;
	}

	/// <summary>
	/// Moves along the points for deltaTime: as far as speed allows, passing points on the way.
	/// </summary>
	public virtual void Drive(float deltaTime)
	{
		float step = speed * deltaTime;
		Vector3 position = Entity.CenterPosition;
		Vector3 start = position;
		while (path.Count > 0 && step > 0f)
		{
			Vector3 toNext = GetDriveTarget(path[0]) - position;
			float distance = toNext.magnitude;
			if (distance <= step || distance <= REACH_DISTANCE)
			{
				position += toNext;
				step -= distance;
				path.RemoveAt(0);
				continue;
			}
			position += toNext / distance * step;
			step = 0f;
		}
		velocity = position - start;
		if (velocity.sqrMagnitude > 0f)
		{
			Entity.Position.FacePosition(position + velocity);
			Entity.Position.SetCenterPosition(position);
		}
	}

	/// <summary>
	/// The point actually driven to for a point of the path; ground vehicles keep their height.
	/// </summary>
	protected virtual Vector3 GetDriveTarget(Vector3 point)
	{
		return new Vector3(point.x, point.y, Entity.CenterPosition.z);
	}

	/// <summary>
	/// Where the view should draw the vehicle after deltaTime at its last movement.
	/// </summary>
	public Vector3 GetProjectedViewPosition(float deltaTime)
	{
		Vector3 p = Entity.CenterPosition;
		TileWorld world = Entity.World;
		if (world != null && world.TickDeltaTime > 0f)
		{
			p += velocity * (deltaTime / world.TickDeltaTime);
		}
		return TileViewUtils.ModelToView(p);
	}
}
