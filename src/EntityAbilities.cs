using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The casts of an entity. One ability state runs at a time and holds the entity busy while it
/// runs; with auto cast on, the primary ability is cast at the navigation's target once it is in
/// range. Instant abilities are queued and cast on the next tick.
/// </summary>
public class EntityAbilities : EntityComponent
{
	public readonly List<AbilityState> AbilityStates = new List<AbilityState>();
	public readonly List<AbilityState> DefensiveTroopAbilityStates = new List<AbilityState>();
	public AbilityState DefensiveTroopRangedAbilityState;

	private readonly List<AbilityTemplate> queuedInstant = new List<AbilityTemplate>();

	public bool CanAutoCast = true;

	public event Action<AbilityState> AbilityStateAdded;
	public event Action<AbilityState> AbilityStateRemoved;
	public event Action<AbilityTemplate, CastData> OnStartCast;
	public event Action<AbilityTemplate, CastData> Casted;

	public AbilityTemplate PrimaryAbility
	{
		get
		{
			AbilityTemplate[] abilities = Entity.GetAbilities();
			return abilities != null && abilities.Length > 0 ? abilities[0] : null;
		}
	}

	public float PrimaryRange
	{
		get
		{
			AbilityTemplate ability = PrimaryAbility;
			return ability != null && ability.range != null ? ability.range.max : 0f;
		}
	}

	public override bool Busy
	{
		get { return GetActiveState() != null; }
	}

	/// <summary>
	/// Time left in the cast stage and in the post-cast stage of the running state, for
	/// animation.
	/// </summary>
	public float CastingLeft
	{
		get
		{
			AbilityState s = GetActiveState();
			return s != null && (s.IsPreCasting || s.Casting) ? Mathf.Max(s.StageTimeLeft, 0.0001f) : 0f;
		}
	}

	public float PostCastingLeft
	{
		get
		{
			AbilityState s = GetActiveState();
			return s != null && s.IsPostCasting ? Mathf.Max(s.StageTimeLeft, 0.0001f) : 0f;
		}
	}

	public AbilityState GetActiveState()
	{
		for (int i = 0; i < AbilityStates.Count; i++)
		{
			if (!AbilityStates[i].Ended)
			{
				return AbilityStates[i];
			}
		}
		return null;
	}

	public bool IsStateRangedDefensiveAbility(AbilityState state)
	{
		return state != null && state == DefensiveTroopRangedAbilityState;
	}

	public void QueueInstantAbility(AbilityTemplate ability)
	{
		if (ability != null)
		{
			queuedInstant.Add(ability);
		}
	}

	/// <summary>
	/// Starts a cast of ability now; onFinished runs when it has played out.
	/// </summary>
	public AbilityState CastCustomAbility(AbilityTemplate ability, CastData castData, Action<AbilityState, CastData> onFinished = null)
	{
		if (ability == null)
		{
			return null;
		}
		AbilityState state = new AbilityState(ability, castData, onFinished);
		AbilityStates.Add(state);
		Status.AddBusyLocker(this);
		if (AbilityStateAdded != null)
		{
			AbilityStateAdded(state);
		}
		if (OnStartCast != null)
		{
			OnStartCast(ability, castData);
		}
		return state;
	}

	/// <summary>
	/// Casts without any pre- or post-cast, on the spot.
	/// </summary>
	public void CastCustomAbilityImmediately(AbilityTemplate ability, CastData castData)
	{
		if (ability == null)
		{
			return;
		}
		if (OnStartCast != null)
		{
			OnStartCast(ability, castData);
		}
		Caster.Cast(ability, castData);
		if (Casted != null)
		{
			Casted(ability, castData);
		}
	}

	public void CancelCurrent()
	{
		AbilityState state = GetActiveState();
		if (state != null)
		{
			state.Cancel();
			RemoveState(state);
		}
	}

	/// <summary>
	/// Drops every running and queued cast.
	/// </summary>
	public void ResetState()
	{
		for (int i = AbilityStates.Count - 1; i >= 0; i--)
		{
			AbilityStates[i].Cancel();
			RemoveState(AbilityStates[i]);
		}
		queuedInstant.Clear();
	}

	private void RemoveState(AbilityState state)
	{
		if (AbilityStates.Remove(state))
		{
			if (AbilityStateRemoved != null)
			{
				AbilityStateRemoved(state);
			}
		}
		if (GetActiveState() == null && Status != null)
		{
			Status.RemoveBusyLocker(this);
		}
	}

	public bool CanCastToTarget(TileEntity target, AbilityTemplate ability)
	{
		if (target == null || ability == null || target.IsRemoved || !target.Targetable)
		{
			return false;
		}
		// Preferences only order the targets. An ability with negative damage heals, so it goes to
		// the entity's own side; any other goes to an enemy.
		if (AssumedOwner == null)
		{
			return false;
		}
		bool heals = ability.damage != null && ability.damage.max < 0f;
		return heals ? target.AssumedOwner == AssumedOwner : AssumedOwner.IsEnemy(target);
	}

	public bool MatchesTargetableTags(TileEntity target, string[] tags)
	{
		return target != null && target.HasAnyOptionalTag(tags);
	}

	public bool IsTargetInRangeForAbility(TileEntity target, AbilityTemplate ability, bool useOuterEdge = true)
	{
		if (target == null || ability == null || ability.range == null)
		{
			return false;
		}
		// A troop that overlaps its target's edge (or stands inside it) is at distance 0, not below.
		float distance = useOuterEdge
			? Mathf.Max(0f, target.Position.GetDistanceFromOuter(CenterPosition) - Position.PhysicalRadius)
			: new Vector2(target.CenterPosition.x - CenterPosition.x, target.CenterPosition.y - CenterPosition.y).magnitude;
		return distance >= ability.range.min && distance <= ability.range.max;
	}

	public bool IsTargetPositionInRangeForAbility(Vector3 position, AbilityTemplate ability, bool useOuterEdge)
	{
		if (ability == null || ability.range == null)
		{
			return false;
		}
		float distance = new Vector2(position.x - CenterPosition.x, position.y - CenterPosition.y).magnitude;
		if (useOuterEdge)
		{
			distance -= Position.PhysicalRadius;
		}
		return distance >= ability.range.min && distance <= ability.range.max;
	}

	/// <summary>
	/// Abilities that shoot over walls do not need to see their target; the primary ability of an
	/// entity sets how it paths.
	/// </summary>
	public bool RequiresLineOfSight()
	{
		AbilityTemplate ability = PrimaryAbility;
		return ability != null && ability.requiresLineOfSight;
	}

	public override void Tick(float deltaTime)
	{
		while (queuedInstant.Count > 0)
		{
			AbilityTemplate ability = queuedInstant[0];
			queuedInstant.RemoveAt(0);
			CastCustomAbilityImmediately(ability, CastData.CreateSelfCast(Entity));
		}

		AbilityState active = GetActiveState();
		if (active != null)
		{
			bool wasCasting = active.IsPreCasting;
			active.Tick(deltaTime, Caster);
			if (wasCasting && !active.IsPreCasting && Casted != null)
			{
				Casted(active.Ability, active.CastData);
			}
			if (active.Ended)
			{
				RemoveState(active);
			}
			return;
		}

		if (CanAutoCast && !Status.Busy)
		{
			AbilityTemplate primary = PrimaryAbility;
			TileEntity target = TargetEntity;
			if (primary != null && target != null && CanCastToTarget(target, primary) && IsTargetInRangeForAbility(target, primary))
			{
				Position.FacePosition(target.CenterPosition);
				CastCustomAbility(primary, new CastData(Entity, target, target.CenterPosition));
			}
		}
	}

	public override void OnRemoved()
	{
		ResetState();
	}
}
