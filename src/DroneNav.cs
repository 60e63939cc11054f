using UnityEngine;

/// <summary>
/// A builder drone on the home base: it flies from its home pad to the building it is given to
/// work on, hovers there while the work runs, and flies home when the work is done.
/// </summary>
public class DroneNav : EntityNavigation
{
	/// <summary>
	/// Height the drone hovers at, in tiles.
	/// </summary>
	public const float HOVER_HEIGHT = 2f;

	private EntityBuilding home;
	private EntityBuilding work;

	public void SetHome(EntityBuilding building)
	{
		home = building;
	}

	public void SetWork(EntityBuilding building)
	{
		work = building;
	}

	/// <summary>
	/// True while the drone's building still stands and its work still runs.
	/// </summary>
	public bool HasValidWork()
	{
		return work != null && !work.Entity.IsRemoved && work.WorkInProgress;
	}

	public override void Tick(float deltaTime)
	{
		if (work != null && !HasValidWork())
		{
			work = null;
		}
		EntityBuilding target = work ?? home;
		if (target == null || target.Entity.IsRemoved)
		{
			Travelling = false;
			return;
		}
		Vector3 goal = target.Entity.CenterPosition;
		MoveTowards(goal, WalkSpeed, deltaTime);
		Vector3 c = CenterPosition;
		if (c.z != HOVER_HEIGHT)
		{
			Position.SetCenterPosition(new Vector3(c.x, c.y, HOVER_HEIGHT));
		}
	}
}
