using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Flies an entity along its points at its flight height. It cannot turn on the spot: it keeps its
/// heading and turns toward the next point at a rate that lets it round a circle a few times its
/// speed across, so flight paths curve.
/// </summary>
public class VehicleSubNavigationAir : VehicleSubNavigation
{
	/// <summary>
	/// Radians per second the heading turns for each tile per second of speed.
	/// </summary>
	public const float TURN_RATE = 1.5f;

	private float flightHeight;

	public override void Init(TileEntity entity)
	{
		base.Init(entity);
		flightHeight = entity.Template.GetFlightHeight();
	}

	public void SetData(float speed, float flightHeight)
	{
		if (speed > 0f)
		{
			this.speed = speed;
		}
		this.flightHeight = flightHeight;
	}

	public override void SetTechnique(TechniqueTemplate technique)
	{
		base.SetTechnique(technique);
		TechniqueAir air = technique as TechniqueAir;
		if (air != null)
		{
			flightHeight = air.flightHeight;
		}
	}

	protected override Vector3 GetDriveTarget(Vector3 point)
	{
		return new Vector3(point.x, point.y, flightHeight);
	}

	public override void Drive(float deltaTime)
	{
		if (path.Count == 0)
		{
			velocity = Vector3.zero;
			return;
		}
		Vector3 position = Entity.CenterPosition;
		Vector3 target = GetDriveTarget(path[0]);
		Vector3 toTarget = target - position;
		Vector2 flat = new Vector2(toTarget.x, toTarget.y);
		float step = speed * deltaTime;
		if (flat.magnitude <= Mathf.Max(step, REACH_DISTANCE * 5f))
		{
			path.RemoveAt(0);
		}
		Vector3 facing = Entity.Position.Facing;
		Vector2 heading = new Vector2(facing.x, facing.y);
		if (heading.sqrMagnitude < 0.0001f)
		{
			heading = flat;
		}
		if (flat.sqrMagnitude > 0.0001f && heading.sqrMagnitude > 0.0001f)
		{
			Vector3 turned = Vector3.RotateTowards(new Vector3(heading.x, heading.y, 0f).normalized, new Vector3(flat.x, flat.y, 0f).normalized, TURN_RATE * speed * deltaTime, 0f);
			heading = new Vector2(turned.x, turned.y);
		}
		heading = heading.sqrMagnitude > 0f ? heading / heading.magnitude : Vector2.zero;
		float climb = Mathf.Clamp(target.z - position.z, -step, step);
		velocity = new Vector3(heading.x * step, heading.y * step, climb);
		Vector3 next = position + velocity;
		Entity.Position.SetFacing(new Vector3(heading.x, heading.y, 0f));
		Entity.Position.SetCenterPosition(next);
	}
}
