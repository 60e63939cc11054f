using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Flies a troop shuttle through its states, each lasting a set time. In battle it comes in to a
/// holding position above the field, lands where troops are to be deployed, and launches to leave
/// again; at home it sits at the hangar, leaves for battle and comes back to land. The first state
/// set after OverrideStateDuration lasts the given time instead.
/// </summary>
public class ShuttleNavigation : EntityNavigation
{
	public enum State
	{
		None,
		EnteringToHoldingPosition,
		HoldingPosition,
		HoldingPositionToLand,
		EnteringToLand,
		Landed,
		LaunchingToLeave,
		LeavingForBattle,
		ReturningFromBattle,
		LandedAtHome,
	}

	/// <summary>
	/// Seconds each moving state lasts, unless overridden.
	/// </summary>
	public const float STATE_SECONDS = 2f;
	/// <summary>
	/// Seconds a shuttle stays landed to let its troops out.
	/// </summary>
	public const float LANDED_SECONDS = 1f;
	/// <summary>
	/// Height of the holding position and of the far point shuttles fly in from and out to.
	/// </summary>
	public const float HOLD_HEIGHT = 6f;
	public const float FAR_HEIGHT = 12f;

	public State state = State.None;
	public event Action<State> StateChanged;

	private ShuttleTemplate shuttle;
	private Vector3 landingSpot;
	private Vector3 from;
	private float stateTime;
	private float stateDuration;
	private float overrideDuration = -1f;

	public void SetShuttle(ShuttleTemplate template)
	{
		shuttle = template;
	}

	public void SetLandingPosition(Vector3 position)
	{
		landingSpot = new Vector3(position.x, position.y, 0f);
	}

	public Vector3 GetLandingSpot()
	{
		return landingSpot;
	}

	public void OverrideStateDuration(float seconds)
	{
		overrideDuration = seconds;
		if (state != State.None)
		{
			stateDuration = seconds;
			overrideDuration = -1f;
		}
	}

	/// <summary>
	/// Troops are to be deployed at x, y: a shuttle in the air goes to land there (one coming in
	/// lands there in turn, one leaving turns back, one not yet flying comes in by its holding
	/// position).
	/// </summary>
	public void SetupForTroopDeploy(float x, float y)
	{
		SetLandingPosition(new Vector3(x, y, 0f));
		if (state == State.None)
		{
			SetState(State.EnteringToHoldingPosition);
		}
		else if (state == State.HoldingPosition || state == State.LaunchingToLeave)
		{
			SetState(State.EnteringToLand);
		}
	}

	/// <summary>
	/// The point far off the field, above its top edge, that shuttles come from and go to.
	/// </summary>
	private Vector3 FarPoint
	{
		get { return new Vector3(landingSpot.x - World.Setup.Width * 0.5f, landingSpot.y + World.Setup.Height * 0.5f, FAR_HEIGHT); }
	}

	private Vector3 HoldPoint
	{
		get { return new Vector3(landingSpot.x, landingSpot.y, HOLD_HEIGHT); }
	}

	public void SetState(State newState)
	{
		from = CenterPosition;
		// Coming in starts from afar.
		if (newState == State.EnteringToHoldingPosition || newState == State.ReturningFromBattle)
		{
			from = FarPoint;
			Position.SetCenterPosition(from);
		}
		state = newState;
		stateTime = 0f;
		stateDuration = newState == State.Landed ? LANDED_SECONDS : STATE_SECONDS;
		if (overrideDuration >= 0f)
		{
			stateDuration = overrideDuration;
			overrideDuration = -1f;
		}
		// Landed at home, it stays where it landed.
		if (newState == State.LandedAtHome)
		{
			from = landingSpot;
			Position.SetCenterPosition(from);
		}

		CanvasTroopController troops = World.FindComponent<CanvasTroopController>();
		if (troops != null)
		{
			if (newState == State.LeavingForBattle)
			{
				troops.HandleShuttleLaunch(this);
			}
			else if (newState == State.ReturningFromBattle)
			{
				troops.HandleShuttleArriveStart(this);
			}
		}
		if (StateChanged != null)
		{
			StateChanged(newState);
		}
	}

	public override bool IsTargetable()
	{
		return false;
	}

	public override void Tick(float deltaTime)
	{
		if (state == State.None)
		{
			return;
		}
		stateTime += deltaTime;
		float t = stateDuration > 0f ? Mathf.Clamp01(stateTime / stateDuration) : 1f;
		Vector3 to = from;
		switch (state)
		{
			case State.EnteringToHoldingPosition:
			case State.HoldingPositionToLand:
				to = state == State.EnteringToHoldingPosition ? HoldPoint : landingSpot;
				break;
			case State.EnteringToLand:
			case State.ReturningFromBattle:
				to = landingSpot;
				break;
			case State.LaunchingToLeave:
			case State.LeavingForBattle:
				to = FarPoint;
				break;
		}
		Vector3 before = CenterPosition;
		Position.SetCenterPosition(Vector3.Lerp(from, to, t));
		Velocity = CenterPosition - before;
		Travelling = Velocity != Vector3.zero;
		if (Travelling)
		{
			Position.FacePosition(to);
		}
		if (t < 1f)
		{
			return;
		}
		switch (state)
		{
			case State.EnteringToHoldingPosition:
				SetState(State.HoldingPositionToLand);
				break;
			case State.HoldingPositionToLand:
			case State.EnteringToLand:
				SetState(State.Landed);
				break;
			case State.Landed:
				if (!HasQueuedTroops())
				{
					SetState(State.LaunchingToLeave);
				}
				break;
			case State.LaunchingToLeave:
				SetState(State.HoldingPosition);
				Position.SetCenterPosition(FarPoint);
				break;
			case State.ReturningFromBattle:
				SetState(State.LandedAtHome);
				CanvasTroopController troops = World.FindComponent<CanvasTroopController>();
				if (troops != null)
				{
					troops.HandleShuttleArriveLand(this);
				}
				break;
		}
	}

	private bool HasQueuedTroops()
	{
		ShuttleTroopDeployer deployer = Entity.FindComponent<ShuttleTroopDeployer>();
		return deployer != null && deployer.HasQueuedTroops;
	}
}
