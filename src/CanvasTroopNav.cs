using UnityEngine;

/// <summary>
/// A troop roaming the home base. It walks to a free spot, idles a while, and picks another; a
/// troop assigned to an outpost keeps near it. It goes to celebrate new buildings and level-ups,
/// watches shuttles leave, boards the returning shuttle and steps out of it when it lands, and can
/// follow another troop in a line.
/// </summary>
public class CanvasTroopNav : EntityNavigation
{
	/// <summary>
	/// How far from its outpost an assigned troop roams, in tiles.
	/// </summary>
	public const float OUTPOST_RANGE = 4f;
	public const float MIN_IDLE_SECONDS = 2f;
	public const float MAX_IDLE_SECONDS = 6f;
	public const string CELEBRATE_EVENT = "Celebrate";

	private enum Mode
	{
		Idle,
		Walking,
		GoingToCelebrate,
		Hidden,
		Following,
	}

	private Mode mode = Mode.Idle;
	private float idleLeft;
	private Vector3 destination;
	private int outpostId;
	private CanvasTroopNav leader;

	/// <summary>
	/// True once the troop has stepped out of the shuttle that brought it back from battle.
	/// </summary>
	public bool IsBackFromBattle { get; private set; }

	public void SetOutpost(int buildingId)
	{
		outpostId = buildingId;
	}

	/// <summary>
	/// Sends the troop to celebrate building; false when it is busy with something else.
	/// </summary>
	public bool CelebrateNewBuilding(EntityBuilding building)
	{
		if (building == null || building.Entity.IsRemoved || mode == Mode.Hidden || mode == Mode.Following)
		{
			return false;
		}
		Vector3 c = building.Entity.CenterPosition;
		float reach = building.TemplateAsBuilding != null ? building.TemplateAsBuilding.width * 0.5f + 1f : 1f;
		Vector3 spot = FindFreeSpotNear(c, reach);
		destination = spot;
		mode = Mode.GoingToCelebrate;
		return true;
	}

	public void CelebrateLevelUp()
	{
		if (mode != Mode.Hidden)
		{
			StartIdle();
			Entity.TriggerAnimationEvent(CELEBRATE_EVENT);
		}
	}

	public void WatchShuttleLaunch(ShuttleNavigation shuttle)
	{
		if (mode == Mode.Hidden || shuttle == null)
		{
			return;
		}
		StartIdle();
		Position.FacePosition(shuttle.Entity.CenterPosition);
	}

	/// <summary>
	/// The troop boards the landing shuttle: it waits out of sight at the landing spot.
	/// </summary>
	public void DisappearForShuttleEntrance(ShuttleNavigation shuttle)
	{
		mode = Mode.Hidden;
		Velocity = Vector3.zero;
		Travelling = false;
		if (shuttle != null)
		{
			Vector3 spot = shuttle.GetLandingSpot();
			Position.SetCenterPosition(new Vector3(spot.x, spot.y, 0f));
		}
	}

	/// <summary>
	/// The shuttle has landed: troops that were on it step out and walk off.
	/// </summary>
	public void ReappearForShuttleEntrance(ShuttleNavigation shuttle)
	{
		if (mode != Mode.Hidden)
		{
			return;
		}
		IsBackFromBattle = true;
		PickDestination();
	}

	/// <summary>
	/// Follows leader (in a conga line) until given null.
	/// </summary>
	public void Follow(CanvasTroopNav troop)
	{
		leader = troop;
		if (troop != null)
		{
			mode = Mode.Following;
		}
		else if (mode == Mode.Following)
		{
			StartIdle();
		}
	}

	public override bool IsTargetable()
	{
		return mode != Mode.Hidden;
	}

	public override void Tick(float deltaTime)
	{
		switch (mode)
		{
			case Mode.Idle:
				Travelling = false;
				idleLeft -= deltaTime;
				if (idleLeft <= 0f)
				{
					PickDestination();
				}
				break;
			case Mode.Walking:
				if (MoveTowards(destination, WalkSpeed, deltaTime))
				{
					StartIdle();
				}
				break;
			case Mode.GoingToCelebrate:
				if (MoveTowards(destination, WalkSpeed, deltaTime))
				{
					StartIdle();
					Entity.TriggerAnimationEvent(CELEBRATE_EVENT);
				}
				break;
			case Mode.Following:
				if (leader == null || leader.Entity == null || leader.Entity.IsRemoved)
				{
					Follow(null);
					break;
				}
				Vector3 behind = leader.CenterPosition - leader.Position.Facing;
				MoveTowards(behind, WalkSpeed, deltaTime);
				break;
			case Mode.Hidden:
				Travelling = false;
				break;
		}
	}

	private void StartIdle()
	{
		mode = Mode.Idle;
		Velocity = Vector3.zero;
		Travelling = false;
		idleLeft = World.UnSyncedRandom.Range(MIN_IDLE_SECONDS, MAX_IDLE_SECONDS);
	}

	private void PickDestination()
	{
		TileEntity outpost = outpostId != 0 ? World.Entities.Entities.Find(e => e.Id == outpostId && !e.IsRemoved) : null;
		if (outpost != null)
		{
			destination = FindFreeSpotNear(outpost.CenterPosition, OUTPOST_RANGE);
		}
		else
		{
			float x = 2f + World.UnSyncedRandom.GetFloat() * (World.Setup.Width - 4);
			float y = 2f + World.UnSyncedRandom.GetFloat() * (World.Setup.Height - 4);
			destination = FindFreeSpotNear(new Vector3(x, y, 0f), 2f);
		}
		mode = Mode.Walking;
	}

	/// <summary>
	/// A walkable spot within range of center, tried at random a few times; center itself when
	/// none is found.
	/// </summary>
	private Vector3 FindFreeSpotNear(Vector3 center, float range)
	{
		for (int attempt = 0; attempt < 8; attempt++)
		{
			Vector3 p = new Vector3(center.x + World.UnSyncedRandom.Range(-range, range), center.y + World.UnSyncedRandom.Range(-range, range), 0f);
			if (IsWalkable(p))
			{
				return p;
			}
		}
		return new Vector3(center.x, center.y, 0f);
	}

	private bool IsWalkable(Vector3 p)
	{
		if (p.x < 2f || p.y < 2f || p.x > World.Setup.Width - 2 || p.y > World.Setup.Height - 2)
		{
			return false;
		}
		TileContainer tile = Tiles.Get(p.x, p.y);
		if (tile == null)
		{
			return false;
		}
		TileEntity obstacle = tile.GetWallOrBuildingOrObstacle();
		return obstacle == null || (obstacle.TemplateAsBuilding != null && obstacle.TemplateAsBuilding.walkableOnCanvas);
	}
}
