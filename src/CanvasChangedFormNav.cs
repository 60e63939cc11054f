using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Drives a home base troop in its vehicle form: to a point, to random points when the journey is
/// aimless, or along a dispatch path. The journey is complete once the end is reached; the troop's
/// change-form component then turns it back.
/// </summary>
public class CanvasChangedFormNav : EntityNavigation
{
	/// <summary>
	/// Stops on an aimless journey before it ends.
	/// </summary>
	public const int AIMLESS_STOPS = 3;

	private readonly List<Vector3> path = new List<Vector3>();
	private CanvasVehicleFormTemplate vehicle;
	private bool complete;
	private bool ending;

	public void StartJourney(QueuedJourney journey, CanvasVehicleFormTemplate vehicleForm)
	{
		vehicle = vehicleForm;
		RerouteJourney(journey);
	}

	public void RerouteJourney(QueuedJourney journey)
	{
		path.Clear();
		complete = false;
		ending = false;
		if (journey == null)
		{
			return;
		}
		if (journey.Aimless)
		{
			for (int i = 0; i < AIMLESS_STOPS; i++)
			{
				path.Add(new Vector3(2f + World.UnSyncedRandom.GetFloat() * (World.Setup.Width - 4), 2f + World.UnSyncedRandom.GetFloat() * (World.Setup.Height - 4), 0f));
			}
		}
		else
		{
			path.Add(new Vector3(journey.X, journey.Y, 0f));
		}
	}

	public void StartDispatchJourney(CanvasVehicleFormTemplate vehicleForm, List<Vector3> dispatchPath)
	{
		vehicle = vehicleForm;
		path.Clear();
		complete = false;
		ending = false;
		if (dispatchPath != null)
		{
			path.AddRange(dispatchPath);
		}
	}

	public bool IsComplete()
	{
		return complete;
	}

	/// <summary>
	/// The journey has ended and the troop is changing back; it stays put until EndJourney.
	/// </summary>
	public void QueuedEndJourney()
	{
		ending = true;
		Velocity = Vector3.zero;
		Travelling = false;
	}

	/// <summary>
	/// Hands the entity back: this navigation leaves it.
	/// </summary>
	public void EndJourney()
	{
		path.Clear();
		Travelling = false;
		Entity.RemoveComponent(this);
	}

	public override float WalkSpeed
	{
		get { return vehicle != null && vehicle.speed > 0f ? vehicle.speed : base.WalkSpeed; }
	}

	public override void Tick(float deltaTime)
	{
		if (ending || complete)
		{
			return;
		}
		if (path.Count == 0)
		{
			complete = true;
			Travelling = false;
			return;
		}
		if (MoveTowards(path[0], WalkSpeed, deltaTime))
		{
			path.RemoveAt(0);
		}
	}
}
