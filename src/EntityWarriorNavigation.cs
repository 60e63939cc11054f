using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Basically exactly the same as <see cref="RobotNav"/> except it doesn't use pathfinding to approach the target but rather
/// just approaches it using a straight line and without the intervention of <see cref="VehiclePosition"/>.
/// This is intended for units performing techniques, as it wouldn't be suitable to calculate a path with each of their techniques.
/// </summary>
public class EntityWarriorNavigation : TechniqueNavigation
{
	/// <summary>
	/// Only valid while the started technique is a TechniqueWarrior; null means the charge ends on
	/// the first tick.
	/// </summary>
	private TechniqueWarrior technique;
	private float endCountdown;
	private bool hasHitTarget;

	private List<EntityStatus> buildingsHit = new List<EntityStatus>();
	private float wallPierceDamage;
	private float buildingPierceDamage;
	private float lastWalkSpeed;
	private float initialDistance;
	private bool isDefender = false;

	/// <summary>
	/// Navigation stays incomplete after the hit until finalWait seconds have run down, so the unit
	/// lingers before control returns.
	/// </summary>
	public override bool IsComplete()
	{
		return hasHitTarget && endCountdown <= 0;
	}

	public override void StartTechnique(Vector2 targetPosition, TechniqueTemplate tech)
	{
		// Cleared per technique so each charge can again pierce up to numHits - 1 buildings.
		buildingsHit.Clear();

		if (this.World.DefensiveOwner == Owner)
		{
			isDefender = true;
		}

		base.StartTechnique(targetPosition, tech);

		this.technique = tech as TechniqueWarrior;
		if (this.technique != null)
		{
			this.endCountdown = this.technique.finalWait;
			this.FindSpecialAttackTarget(targetPosition);

			AbilityTemplate ability = technique?.abilityToCast;
			if (ability != null && Entity != null && Entity.Template != null)
			{
				// Example: pierceWallMultiplier 0.5, ability damage max 100 and damageMultiplier 2
				// give 100 damage per tick spent on a wall tile.
				wallPierceDamage = (technique?.pierceWallMultiplier ?? 0) * ability.damage.max * Entity.Template.damageMultiplier;
				buildingPierceDamage = (technique?.pierceBuildingMultiplier ?? 0) * ability.damage.max * Entity.Template.damageMultiplier;
			}
		}
		else
		{
			this.hasHitTarget = true;
		}

		// Flying override lets the charge ignore ground collision; it is cleared once the
		// target counts as hit, and at the latest when the technique ends.
		this.Entity.Position.SetFlyingOverride(true);
	}

	public override void EndTechnique()
	{
		base.EndTechnique();
		this.Entity.Position.SetFlyingOverride(false);
	}

	public override void Tick(float deltaTime)
	{
		if (hasHitTarget)
		{
			Travelling = false;
			endCountdown -= deltaTime;
			this.Entity.Position.SetFlyingOverride(false);
		}
		else if (!Busy)
		{
			Travelling = true;

			if (TargetEntity != null)
			{
				var dist = (TargetEntity.CenterPosition - Entity.CenterPosition).magnitude;
				lastWalkSpeed = this.GetSpeedForDistance(dist);
				// Clamp the step so the unit stops at the target's edge instead of passing through
				// its center in one large frame.
				if (lastWalkSpeed * deltaTime > dist - TargetEntity.Template.GetPhysicalRadius())
				{
					lastWalkSpeed = (dist - TargetEntity.Template.GetPhysicalRadius()) / deltaTime;
					if (lastWalkSpeed < 0)
					{
						// Already inside the radius gives a negative speed, which would move the
						// unit backwards; a small positive value keeps it creeping forward.
						lastWalkSpeed = 0.1f;
					}
				}
				Velocity = (TargetEntity.CenterPosition - Entity.CenterPosition).normalized * this.lastWalkSpeed * deltaTime;
				this.Entity.Position.Translate(Velocity);

				//when the entity reaches the target troop, finish navigation and only allow the attack to finish
				if (TargetEntity.TemplateAsTroop != null && dist <= TargetEntity.Template.GetPhysicalRadius() + Entity.Template.GetPhysicalRadius())
				{
					Travelling = false;
					Entity.Abilities.CastCustomAbility(technique.abilityToCast,
						CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition),
						OnAbilityFinished);
				}

				if (TargetEntity != null)
				{
					// Also stop when the target is itself mid-technique, since it cannot be
					// reliably reached then.
					if ((!TargetEntity.Status.Alive && dist <= TargetEntity.Template.GetPhysicalRadius() + Entity.Template.GetPhysicalRadius()) || (TargetEntity.Technique != null && TargetEntity.Technique.TechniqueIsInProgress()))
					{
						hasHitTarget = true;
					}
				}

				//if in the middle of the way there is a wall segment, break it
				TileContainer tile = this.Entity.World.Tiles.Get(this.Entity.CenterPosition.x, this.Entity.CenterPosition.y);
				TileEntity wallSegment = tile.GetWallSegment();
				if (wallSegment != null && !isDefender)
				{
					// Applied every tick the unit stands on a wall tile, so total wall damage
					// grows with time spent on it.
					wallSegment.Status.ReceiveAttack(new AttackData(Entity, wallSegment, wallPierceDamage, "ram", 0));
				}

				//if in the middle of the way there are buildings, we damage them until we reach the target or the last allowed hit, where the ability is cast
				TileEntity building = tile.GetBuilding();
				// Defenders never damage their own walls or buildings.
				if (building != null && !buildingsHit.Contains(building.Status) && !isDefender)
				{
					if (building.Position.GetDistanceFromOuter(Entity.CenterPosition) <= 0.1f)
					{
						// The last allowed hit casts the ability instead of piercing, e.g. numHits
						// 3 pierces two buildings and casts on the third.
						if (building == TargetEntity || buildingsHit.Count == technique.numHits - 1)
						{
							Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition), this.OnAbilityFinished);
						}
						else
						{
							buildingsHit.Add(building.Status);
							building.Status.ReceiveAttack(new AttackData(Entity, building, buildingPierceDamage, "ram", 0));
						}
					}
				}
			}
			else
			{
				hasHitTarget = true;
			}
		}
		else
		{
			Travelling = false;
		}
	}

	private void OnAbilityFinished(AbilityState arg1, CastData arg2)
	{
		hasHitTarget = true;
		this.Entity.Position.SetFlyingOverride(false);
	}

	private float GetSpeedForDistance(float dist)
	{
		if (this.technique != null && technique.speedByDistance != null && technique.speedByDistance.Length > 0)
		{
			if (this.technique.distancesArePercentages)
			{
				// Guards division by zero when no target was found at start; raw distances are
				// then compared against percentage keys.
				if (initialDistance != 0)
				{
					dist = dist / initialDistance * 100;
				}
			}

			// Sentinels fall back to moveSpeed on either side when no key lies above or below the
			// current distance.
			KeyValuePair<float, float> minElem = new KeyValuePair<float, float>(float.MaxValue, this.technique.moveSpeed);
			KeyValuePair<float, float> maxElem = new KeyValuePair<float, float>(float.MinValue, this.technique.moveSpeed);

			foreach (FloatPair elem in this.technique.speedByDistance)
			{
				if (elem.key > dist && minElem.Key > elem.key)
				{
					minElem = new KeyValuePair<float, float>(elem.key, elem.value);
				}
				if (elem.key < dist && maxElem.Key < elem.key)
				{
					maxElem = new KeyValuePair<float, float>(elem.key, elem.value);
				}
			}

			// Linear interpolation between the nearest keys. Example: keys 20→4 and 60→8 with dist
			// 50 give ratio 0.25 and speed 8*0.75+4*0.25=7.
			float interval = minElem.Key - maxElem.Key;
			float sinceMax = minElem.Key - dist;
			float ratio = sinceMax / interval;
			float ratioMax = 1f - ratio;
			return minElem.Value * ratioMax + maxElem.Value * ratio;
		}

		return this.technique == null ? 1 : this.technique.moveSpeed;
	}

	private void FindSpecialAttackTarget(Vector3 position)
	{
		var target = this.FindTargetForAbility(this.technique.abilityToCast, 0, true, position);
		SetTargetEntity(target);
		if (TargetEntity != null)
		{
			Vector3 entityPosition = Entity.CenterPosition;
			Vector3 targetPosition = TargetEntity.CenterPosition;

			Vector3 posToTarget = targetPosition - entityPosition;
			Vector3 dirToTarget = posToTarget.normalized;
			// Scaled by the physical radius so targetPosition lies just past the far side of the
			// target.
			dirToTarget *= TargetEntity.Position.PhysicalRadius;

			this.targetPosition = entityPosition + posToTarget + dirToTarget;
			// Recorded here so percentage distances are relative to the starting gap.
			initialDistance = posToTarget.magnitude;
		}
	}

	protected virtual Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		if (!Busy)
		{
			// Projects the view at most one frame's step ahead, using the last speed computed in
			// Tick.
			var backtrack = Vector3.ClampMagnitude(targetPosition - Position.Center, lastWalkSpeed * deltaTime);
			return TileViewUtils.ModelToView((CenterPosition + backtrack));
		}
		else
		{
			return TileViewUtils.ModelToView((CenterPosition));
		}
	}
}
