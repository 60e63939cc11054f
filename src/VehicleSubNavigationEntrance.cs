using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Brings a troop onto the field the way its entrance says: it comes in from beside the target,
/// at the entrance's height, and comes down onto the target along a curve that drifts sideways by
/// the entrance's drift factor, at the entrance's speed.
/// </summary>
public class VehicleSubNavigationEntrance : VehicleSubNavigation
{
	/// <summary>
	/// Points the entrance curve is made of.
	/// </summary>
	public const int CURVE_POINTS = 12;

	private EntranceTemplate entrance;
	private Vector3 curveStart;
	private Vector3 curveControl;
	private Vector3 curveEnd;

	public void SetEntrance(EntranceTemplate template)
	{
		entrance = template;
		if (template != null && template.moveSpeed > 0f)
		{
			speed = template.moveSpeed;
		}
	}

	public override void SetTargetPosition(Vector3 target)
	{
		float height = entrance != null ? entrance.height : 0f;
		float drift = entrance != null ? entrance.driftFactor : 0f;
		curveEnd = new Vector3(target.x, target.y, Entity.Position.FlightHeight);
		curveStart = new Vector3(Entity.CenterPosition.x, Entity.CenterPosition.y, Mathf.Max(Entity.CenterPosition.z, height));
		Vector3 across = curveEnd - curveStart;
		Vector3 side = new Vector3(-across.y, across.x, 0f) * drift;
		curveControl = (curveStart + curveEnd) * 0.5f + side + new Vector3(0f, 0f, height);
		path.Clear();
		for (int i = 1; i <= CURVE_POINTS; i++)
		{
			AppendTargetPosition(PointAt(i / (float)CURVE_POINTS));
		}
	}

	protected override Vector3 GetDriveTarget(Vector3 point)
	{
		return point;
	}

	private Vector3 PointAt(float t)
	{
		float u = 1f - t;
		return u * u * curveStart + 2f * u * t * curveControl + t * t * curveEnd;
	}

	/// <summary>
	/// The ground track of the whole entrance, a point every resolution tiles or so, to show the
	/// player where the troop will come down.
	/// </summary>
	public List<Vector2> GetPath(float resolution)
	{
		List<Vector2> points = new List<Vector2>();
		float length = (curveEnd - curveStart).magnitude + (curveControl - curveStart).magnitude;
		int count = Mathf.Max(2, Mathf.CeilToInt(length / Mathf.Max(0.01f, resolution)));
		for (int i = 0; i <= count; i++)
		{
			Vector3 p = PointAt(i / (float)count);
			points.Add(new Vector2(p.x, p.y));
		}
		return points;
	}
}
