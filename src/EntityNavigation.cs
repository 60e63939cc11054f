using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Decides where an entity goes and what it fights. This base keeps the target, velocity and
/// preferences and finds the nearest fitting enemy; it does not move the entity itself, which is
/// all a building needs. Moving navigations override Tick and ApplyNavigation.
/// </summary>
public class EntityNavigation : EntityComponent
{
	protected TileEntity _targetEntity;
	protected Vector3 targetPosition;
	private string[] overridePreferences;
	private bool announcesAttacks;

	public Vector3 Velocity;
	public bool Travelling;

	public override TileEntity TargetEntity
	{
		get { return _targetEntity; }
	}

	public Vector3 TargetPosition
	{
		get { return targetPosition; }
	}

	/// <summary>
	/// Tiles per second on the ground, after the speed effects on the entity.
	/// </summary>
	public virtual float WalkSpeed
	{
		get { return TemplateAsTroop != null ? TroopUtils.GetSpeed(TemplateAsTroop) : 0f; }
	}

	/// <summary>
	/// Preferences set from outside (a tutorial, an effect) win over the primary ability's own.
	/// </summary>
	public string[] OverridePreferences
	{
		get { return overridePreferences; }
		set
		{
			overridePreferences = value;
			OnPreferenceOverrideChanged();
		}
	}

	public string[] PrimaryPreferences
	{
		get
		{
			if (overridePreferences != null && overridePreferences.Length > 0)
			{
				return overridePreferences;
			}
			AbilityTemplate ability = Abilities != null ? Abilities.PrimaryAbility : null;
			return ability != null && ability.preferences != null ? ability.preferences : new string[0];
		}
	}

	/// <summary>
	/// An empty preference list matches anything.
	/// </summary>
	public static bool TargetMatchesPreference(TileEntity target, string[] preferences)
	{
		return preferences == null || preferences.Length == 0 || (target != null && target.HasAnyOptionalTag(preferences));
	}

	public virtual void SetTargetEntity(TileEntity entity, bool facePosition = false, bool announce = false)
	{
		_targetEntity = entity;
		if (entity != null)
		{
			targetPosition = entity.CenterPosition;
			if (facePosition)
			{
				Position.FacePosition(targetPosition);
			}
			if (announce)
			{
				TileLogger.LogNav(this, () => "Target " + entity);
			}
		}
	}

	public virtual void FindAndSetTargetNav(bool force = false)
	{
		TileEntity target = FindTarget();
		if (target != _targetEntity || force)
		{
			SetTargetEntity(target);
		}
	}

	/// <summary>
	/// The nearest enemy the primary ability can hit, preferring those its preferences name.
	/// </summary>
	public virtual TileEntity FindTarget()
	{
		AbilityTemplate ability = Abilities != null ? Abilities.PrimaryAbility : null;
		if (ability == null)
		{
			return null;
		}
		return FindTargetForAbility(ability);
	}

	/// <summary>
	/// The nearest target for ability around origin (or the entity when useOrigin is false): within
	/// range when range is above 0, within maxDistanceSq of origin when that is above 0, and not
	/// in exclude. Targets matching the preferences win over the rest.
	/// </summary>
	public TileEntity FindTargetForAbility(AbilityTemplate ability, float range = 0f, bool useOrigin = false, Vector3 origin = default(Vector3), List<TileEntity> exclude = null, float maxDistanceSq = 0f)
	{
		if (ability == null)
		{
			return null;
		}
		Vector3 from = useOrigin ? origin : CenterPosition;
		string[] preferences = overridePreferences != null && overridePreferences.Length > 0 ? overridePreferences : ability.preferences;
		TileEntity best = null;
		float bestScore = float.MaxValue;
		List<TileEntity> entities = World.Entities.Entities;
		for (int i = 0; i < entities.Count; i++)
		{
			TileEntity other = entities[i];
			if (other == Entity || (exclude != null && exclude.Contains(other)) || !Abilities.CanCastToTarget(other, ability))
			{
				continue;
			}
			float sqr = new Vector2(other.CenterPosition.x - from.x, other.CenterPosition.y - from.y).sqrMagnitude;
			if (maxDistanceSq > 0f && sqr > maxDistanceSq)
			{
				continue;
			}
			float distance = other.Position.GetDistanceFromOuter(from);
			if (range > 0f && distance > range)
			{
				continue;
			}
			// A preferred target counts as 1000 tiles closer, so any preferred one wins.
			float score = TargetMatchesPreference(other, preferences) ? distance - 1000f : distance;
			if (score < bestScore)
			{
				best = other;
				bestScore = score;
			}
		}
		return best;
	}

	/// <summary>
	/// Walks toward target on the ground at speed tiles per second, facing the way; true once
	/// there.
	/// </summary>
	protected bool MoveTowards(Vector3 target, float speed, float deltaTime)
	{
		Vector3 d = target - CenterPosition;
		d.z = 0f;
		float step = speed * deltaTime;
		if (step <= 0f)
		{
			Velocity = Vector3.zero;
			Travelling = false;
			return d.sqrMagnitude <= 0f;
		}
		if (d.magnitude <= step)
		{
			Velocity = d;
			Position.SetCenterPosition(new Vector3(target.x, target.y, CenterPosition.z));
			Travelling = d.sqrMagnitude > 0f;
			return true;
		}
		Velocity = d.normalized * step;
		Position.FacePosition(target);
		Position.Translate(Velocity);
		Travelling = true;
		return false;
	}

	public virtual bool ReachedTargetPosition()
	{
		return Position.IsInRange(targetPosition, 0.1f);
	}

	public override void Tick(float deltaTime)
	{
		ApplyNavigation(deltaTime);
	}

	protected virtual void ApplyNavigation(float deltaTime)
	{
	}

	/// <summary>
	/// Called when an obstacle near the entity is destroyed; a route past it may now be open.
	/// </summary>
	public virtual void NearbyObstacleDestroyed(TileEntity entity, float distance)
	{
	}

	protected virtual void OnPreferenceOverrideChanged()
	{
	}

	public virtual void ResetNavigation()
	{
		Travelling = false;
		Velocity = Vector3.zero;
		SetTargetEntity(null);
	}

	/// <summary>
	/// The target the entity will go for, for the UI to show before it moves.
	/// </summary>
	public virtual TileEntity PredictTargetForUi()
	{
		return TargetEntity ?? FindTarget();
	}

	public virtual void CelebrateEndOfBattle()
	{
		Velocity = Vector3.zero;
		Travelling = false;
	}

	/// <summary>
	/// Brings an entity that was lifted back down to its flight height.
	/// </summary>
	public virtual void HandleGravity(float deltaTime)
	{
	}

	public virtual bool IsTargetable()
	{
		return true;
	}

	public virtual bool ShoudlHideOverlay()
	{
		return false;
	}

	public float CalculateSpeedInUnitsPerSecond()
	{
		if (!Travelling || World == null || World.TickDeltaTime <= 0f)
		{
			return 0f;
		}
		Vector3 v = Velocity;
		v.z = 0f;
		return v.magnitude / World.TickDeltaTime;
	}

	/// <summary>
	/// From now on, a hit on the entity by a troop reaches OnReceivedAttack.
	/// </summary>
	protected void AnnounceWhenAttackedByTroop()
	{
		if (!announcesAttacks)
		{
			announcesAttacks = true;
			Status.ReceivedAttack += HandleReceivedAttack;
		}
	}

	private void HandleReceivedAttack(EntityStatus status, AttackData attack)
	{
		// A navigation that was swapped out no longer steers the entity, so it stays quiet.
		if (Entity.Navigation == this && attack.Attacker != null && attack.Attacker.TemplateAsTroop != null)
		{
			OnReceivedAttack(status, attack);
		}
	}

	protected virtual void OnReceivedAttack(EntityStatus status, AttackData attack)
	{
	}

	public Vector3 GetProjectedViewPosition(float deltaTime)
	{
		return GetProjectedViewPosInternal(deltaTime);
	}

	public Quaternion GetProjectedViewOrientation(float deltaTime)
	{
		return GetProjectedViewOrientationInternal(deltaTime);
	}

	/// <summary>
	/// Where the view should draw the entity: where it will be after deltaTime at its current
	/// velocity.
	/// </summary>
	protected virtual Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		Vector3 p = CenterPosition;
		if (Travelling && World != null && World.TickDeltaTime > 0f)
		{
			p += Velocity * (deltaTime / World.TickDeltaTime);
		}
		return new Vector3(p.x, p.z, p.y);
	}

	protected virtual Quaternion GetProjectedViewOrientationInternal(float deltaTime)
	{
		Vector3 f = Position.Facing;
		Vector3 viewFacing = new Vector3(f.x, 0f, f.y);
		if (viewFacing.sqrMagnitude < 0.0001f)
		{
			return Quaternion.identity;
		}
		return Quaternion.LookRotation(viewFacing, Vector3.up);
	}

	public override void OnRemoved()
	{
		if (announcesAttacks)
		{
			announcesAttacks = false;
			Status.ReceivedAttack -= HandleReceivedAttack;
		}
	}
}
