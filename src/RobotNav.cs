using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;
using Fabric;
using Profiling = UnityEngine.Profiling;

/// <summary>
/// Note that, as the name of the class suggests, this class is only responsible for troop navigation.
/// The outside entry point is the Tick method.
/// The other component which is actually reponsible for moving the <see cref="VehiclePosition"/> is <see cref="VehicleSubNavigation"/>
/// </summary>
public class RobotNav : EntityNavigation
{
	// Fall rate in tiles per second.
	private const float FALL_RATE = 15;

	protected List<Vector3> path = new List<Vector3>();
	private float timeSinceLastNearByDestroy = 0;
	private bool battleOver;
	private bool isDefender;
	private bool hasDoneTechnique;
	private int pathFinderSeed;

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		AnnounceWhenAttackedByTroop();

		// Defender handling is enabled only by this feature flag; otherwise defenders path like
		// attackers.
		if (GameFeatures.Instance.Battle_DefendersMelee)
		{
			if (World.DefensiveOwner == this.Owner)
			{
				isDefender = true;
			}
		}
	}

	public override void Tick(float deltaTime)
	{
		if (battleOver)
		{
			return;
		}

		timeSinceLastNearByDestroy += deltaTime;
		bool shouldTranslateInNav = false;
		if (Busy)
		{
			WaitForBusy();

			//allow moving during cast and so get quicker to reach next building,
			//but don't get too close or it will use the melee ability (very extreme case)
			if (isDefender && TargetEntity != null)
			{
				if (TargetEntity.Technique != null && TargetEntity.Technique.TechniqueIsInProgress())
				{
					// Targets mid-technique are dropped, matching FindTarget, which also skips
					// them.
					this.SetTargetEntity(null);
					Abilities.ResetState();
				}
				else
				{
					AbilityState abilityState = Entity.Abilities.GetActiveState();
					if (abilityState != null && !Entity.Abilities.IsStateRangedDefensiveAbility(abilityState))
					{
						var ability = abilityState.Ability;
						if (ability != null && ability.range != null)
						{
							float minDist = ability.range.max + Template.GetPhysicalRadius() + this.TargetEntity.Template.GetPhysicalRadius();
							Vector3 posToTarget = this.Entity.CenterPosition - this.TargetEntity.CenterPosition;
							Vector3 stopPoint = posToTarget.normalized * minDist;
							Vector3 movePos = (this.TargetEntity.CenterPosition + stopPoint);
							this.Entity.Position.Translate(movePos - this.Entity.CenterPosition);
						}
					}
				}
			}
		}
		else
		{
			//decide to change the target and modify the nav path
			if (isDefender)
			{
				if (!hasDoneTechnique)
				{
					// Set before the check so the preemptive technique is tried only once per
					// unit.
					hasDoneTechnique = true;

					//Defense units can use their technique preemptive
					if (GameFeatures.Instance.Battle_DefendersStartWithTechnique &&
					    Entity.Technique != null && Entity.TemplateAsTroop != null &&
					    Entity.TemplateAsTroop.GetTechnique() != null)
					{
						Entity.Technique.StartTechnique(Entity.CenterPosition.x, Entity.CenterPosition.y);
					}
				}

				if (this.TargetEntity != null && this.path != null && this.path.Count > 0)
				{
					Vector3 targetDestination = path[path.Count - 1];
					Vector3 posToTarget = TargetEntity.CenterPosition - targetDestination;
					// Retarget if the target has moved more than 2 tiles (squared 4) from the
					// path's end.
					if (posToTarget.sqrMagnitude > 4)
					{
						this.SetTargetEntity(null);
					}
				}
			}

			if (TargetEntity == null || !TargetEntity.Targetable || this.path == null || this.path.Count == 0)
			{
				this.FindTargetAndSetPath();
			}

			if (TargetEntity != null && TargetEntity.Targetable && this.path != null && this.path.Count > 0)
			{
				if (ReachedTargetPosition())
				{
					//since we might be using skirting, we need to move to the next path step only when we actually reached it with good precision
					targetPosition = path[0];
					Position.FacePosition(targetPosition);

					path.RemoveAt(0);
					//also let the tile know we removed the step
					TileContainer nextTile = this.World.Tiles.Get(targetPosition.x, targetPosition.y);
					if (nextTile != null)
					{
						// Keeps the tile's count of planned steps in line with the path; every
						// AddRobotPathStep needs a matching removal.
						nextTile.RemoveRobotPathStep();
					}
				}
				this.Velocity = Vector3.ClampMagnitude(targetPosition - Position.Center, WalkSpeed * deltaTime);

				bool horizontalCollision = false;
				if (!isDefender && this.CheckObstacleTowardsTravel(out horizontalCollision))
				{
					Travelling = false;
					// Large value keeps WaitForBusy from resetting because of an old destruction.
					timeSinceLastNearByDestroy = 100000;
					ClearPath();
				}
				else
				{
					shouldTranslateInNav = true;
					if (horizontalCollision)
					{
						// Sliding along a wall slows movement by a quarter.
						this.Velocity *= 0.75f; //friction of wall
					}

					if (isDefender)
					{
						this.Position.Translate(this.Velocity);
					}
					else
					{
						this.Position.TranslateWithCollisions(this.Velocity, false, false, true);

					}
				}
			}
		}

		// Travelling is true only on ticks where a move was actually applied.
		Travelling = shouldTranslateInNav;
	}

	public override void FindAndSetTargetNav(bool force = false)
	{
		TileEntity entityToAttack = FindTarget();

		if (this._targetEntity != entityToAttack || force)
		{
			this.SetTargetEntity(entityToAttack);
			if (TargetEntity != null)
			{
				this.SetRoute();
			}
		}
	}

	public override TileEntity FindTarget()
	{
		if (isDefender)
		{
			//if it's a defender we first look at the enemies in range, then check distance 
			TileEntity entityToAttack = null;
			// Abilities are tried in order; the first that yields a target not mid-technique wins.
			for (int i = 0; Entity != null && Entity.TemplateAsTroop != null && entityToAttack == null && i < Entity.TemplateAsTroop.GetAbilitiesVsEnemyTroops().Length; i++)
			{
				var abilityToUse = Entity.TemplateAsTroop.GetAbilitiesVsEnemyTroops()[i];

				entityToAttack = FindTargetForAbility(abilityToUse);
				if (entityToAttack != null && entityToAttack.Technique != null && entityToAttack.Technique.TechniqueIsInProgress())
				{
					entityToAttack = null;
				}
			}

			return entityToAttack;
		}
		else
		{
			return base.FindTarget();
		}
	}

	public override void NearbyObstacleDestroyed(TileEntity entity, float distance)
	{
		base.NearbyObstacleDestroyed(entity, distance);
		this.timeSinceLastNearByDestroy = 0;
	}

	protected override void OnPreferenceOverrideChanged()
	{
		base.OnPreferenceOverrideChanged();

		if (OverridePreferences != null && OverridePreferences.Length > 0)
			// this is to restart the entity so that new preferences kick in
		{
			TileLogger.LogNav(this, () => "OnPreferenceOverrideChanged");
			SetTargetEntity(null);
			ResetNavigation();
		}
	}

	public override void ResetNavigation()
	{
		Travelling = false;
		// Large value disables the recent-destruction reset in WaitForBusy until a new obstacle is
		// destroyed.
		timeSinceLastNearByDestroy = 100000;
		SetTargetEntity(null);
		ClearPath();
		if (Abilities != null)
		{
			this.Abilities.CancelCurrent();
		}
	}

	private void ClearPath()
	{
		if (path != null)
		{
			// Releases the tile reservations made in SetRoute before the list is emptied.
			foreach (var step in path)
			{
				TileContainer nextTile = this.Entity.World.Tiles.Get(step.x, step.y);
				if (nextTile != null)
				{
					nextTile.RemoveRobotPathStep();
				}
			}

			path.Clear();
		}
	}

	private void FindTargetAndSetPath()
	{
		if (TargetEntity == null || !TargetEntity.Targetable)
		{
			SetTargetEntity(FindTarget());
		}

		if (TargetEntity != null)
		{
			targetPosition = TargetEntity.CenterPosition;
			this.SetRoute();
			Position.FaceToTarget();
		}

		// Runs even when no target was found, so a leftover path step still sets the heading.
		if (path.Count > 0)
		{
			targetPosition = path[0];
			Position.FacePosition(targetPosition);
		}
	}

	private void WaitForBusy()
	{
		//while attacking, if we were busy and got reset navigation, we get stuck trying to attack some building that's no longer here -START
		if (TargetEntity != null && !this.Status.BusyFor(Abilities) && TargetEntity.Status.Threat <= 0 && timeSinceLastNearByDestroy <= 3)
		{
			TileLogger.LogNav(this, () => "Something nearby destroyed, I'll reset.");
			ResetNavigation();
		}
		//END
	}

	//true if the entity can't travel in specific direction because there is an obstacle
	private bool CheckObstacleTowardsTravel(out bool blocked)
	{
		blocked = false;
		// Probes 0.1 tiles beyond the unit's radius along the direction of travel.
		Vector3 hit = this.Position.Center + (this.Velocity.normalized * (this.Position.PhysicalRadius + 1/10f));
		TileContainer targetTile = this.Tiles.Get(hit.x, hit.y);
		if (targetTile != null)
		{
			var entities = targetTile.EntitiesByBlock;
			for (int i = entities.Count - 1; i >= 0; --i)
			{
				TileEntity entity = entities[i];
				if (entity != TargetEntity && entity.Position.IsInRange(hit, entity.Position.PhysicalRadius))
				{
					blocked = true;
					// Blocking buildings become the new target when they are enemies; otherwise
					// the unit is stopped.
					if (entity.Building != null && !TryRetargetEntity(entity))
					{
						return true;
					}
				}
			}
		}

		if (path != null)
		{
			// Scans path steps up to the primary range in length; e.g. range 3 with 10 steps
			// checks steps 0 and 1.
			float checkCount = Mathf.Min(this.Abilities.PrimaryRange, this.path.Count) - 1;
			for (int i = 0; i < checkCount; i++)
			{
				Vector3 pathStep = path[i];
				var visitTile = Tiles.Get((int)pathStep.x, (int)pathStep.y);
				if (visitTile != null && visitTile.GetContainedBuilding() != null && TryRetargetEntity(visitTile.GetContainedBuilding()))
				{
					return true;
				}
			}
		}

		return false;
	}

	private bool TryRetargetEntity(TileEntity e)
	{
		if (e != TargetEntity && this.Owner.IsEnemy(e) && e.Targetable)
		{
			this.SetTargetEntity(e);
			Position.FaceToTarget();
			TileLogger.LogNav(this, () => "Found an enemy on the way! " + e);
			return true;
		}

		return false;
	}

	private void SetRoute()
	{
		var target = TargetEntity;
		if (target == null)
		{
			return;
		}

		List<Vector2> basicPath;
		if (!Abilities.RequiresLineOfSight())
		{
			basicPath = FindBasicPath(target.CenterPosition.x, target.CenterPosition.y, false);
		}
		else
		{
			//first find path to the center, and if we didn't find anything because there is a wall in the way, try finding path to the closest non-obstructed tile
			basicPath = this.FindBasicPath(target.CenterPosition.x, target.CenterPosition.y, true);
			// The first pass may have retargeted, such as onto a blocking wall, so the path is
			// rebuilt toward the new target.
			if (TargetEntity != target && TargetEntity != null)
			{
				basicPath = FindBasicPath(TargetEntity.CenterPosition.x, TargetEntity.CenterPosition.y, false);
				target = TargetEntity;
			}
		}

		//cut the path to the usable length, so there are no obstacles, but we also don't take route that is too long
		//see if we would actually hit a enemy that is still far away from where we are and remove everything after it from the route
		if (basicPath != null)
		{
			// Searches from the end for the furthest step reachable in a straight line.
			for (int i = basicPath.Count - 1; i >= 0; --i)
			{
				if (TileWorldUtils.IsPathBlocked(CenterPosition, basicPath[i], World, null, true, false) == null)
				{
					//remove everything after this step. For example there might be walls between, and that would mean the path will keep colliding with the walls since this entity isn't very bright.
					for (int j = 0; j < i - 1; j++)
					{
						basicPath.RemoveAt(0);
					}
					break;
				}
			}
		}

		if (this.ShouldTransformForFarAwayTargets() && basicPath != null && basicPath.Count > 0)
		{
			float targetX = basicPath[basicPath.Count - 1].x;
			float targetY = basicPath[basicPath.Count - 1].y;

			float transformDist = GameFeatures.Instance.Battle_TransformIfTargetFurtherThan;
			// Compares squared distances to avoid a square root.
			if (transformDist > 0 && !Entity.IsEnterring() && transformDist * transformDist < (target.CenterPosition - CenterPosition).sqrMagnitude)
			{
				var transform = Entity.FindComponent<EntityCanvasChangeForm>();
				if (transform != null)
				{
					transform.StartJourney(targetX, targetY);
					// Transformation takes over the journey, so no walking path is built.
					return;
				}
			}
		}

		bool createBuildingTarget = false;
		Vector3 lastX = new Vector3(-100, -100);
		//we start at 1 since 0 is the current position. Step 2 most often overlaps with step 1
		if (basicPath != null && basicPath.Count > 1)
		{
			path.Capacity = path.Count + basicPath.Count;
			for (int j = 1; j < basicPath.Count; j++)
			{
				lastX = new Vector3(basicPath[j].x, basicPath[j].y);
				path.Add(lastX);

				if (!createBuildingTarget && !isDefender)
				{
					TileEntity block = this.GetWallSegment(lastX.x, lastX.y);
					//check whether the step would cause AI to change course after a certain build block
					if (block == null)
					{
						//in a case where the target is not exactly on the route, check if the way to it would be adjusted further due to blocks
						if (basicPath[j].x != basicPath[j - 1].x && basicPath[j].y != basicPath[j - 1].y)
						{
							block = this.GetWallSegment(basicPath[j].x, basicPath[j - 1].y);
							if (block != null)
							{
								block = this.GetWallSegment(basicPath[j - 1].x, basicPath[j].y);
							}
						}
					}
					if (block != null && block.Targetable)
					{
						SetTargetEntity(block);
						createBuildingTarget = true;
					}
				}
			}

			//let the tile know where we intend to go so that it is possible for multiple entities to optimize the path
			foreach (var step in path)
			{
				TileContainer nextTile = this.World.Tiles.Get(step.x, step.y);
				if (nextTile != null)
				{
					// Shared step counts let other troops steer around busy tiles.
					nextTile.AddRobotPathStep();
				}
			}
		}
		else
		{
			// With no usable path, the unit heads straight to the target's center.
			path.Add(target.CenterPosition);
		}
	}

	private bool ShouldTransformForFarAwayTargets()
	{
		float distance = GameFeatures.Instance.Battle_TransformIfTargetFurtherThan;
		if (distance <= 0)
		{
			return false;
		}

		var troop = Entity.TemplateAsTroop;
		return troop != null && troop.GetTroopClass() != null && troop.GetTroopClass().HasExtension("transformOnRoute");
	}

	private List<Vector2> FindBasicPath(float x, float y, bool firstPass)
	{
		ClearPath();

		//movement destination for entity is 0.5f + moveBoundary. this adjusts the target to not cause errors when trying to find route
		float moveBoundary = 0.5f;
		// Example: with width 40, x = 41 is clamped to 40.5, keeping the destination within half a
		// tile of the world.
		Vector3 clampedPosition = new Vector3(Mathf.Clamp(x, -moveBoundary, World.Setup.Width + moveBoundary),
			Mathf.Clamp(y, -moveBoundary, World.Setup.Height + moveBoundary));
		//keep the clamped position in the path when the target lies outside the world
		if (clampedPosition.x != x || clampedPosition.y != y)
		{
			this.path.Add(clampedPosition);
			x = clampedPosition.x;
			y = clampedPosition.y;
		}

		if (pathFinderSeed == 0)
		{
			// Seed drawn lazily from the world's random source, starting at 1 since 0 means unset,
			// so repeated paths stay consistent for the same unit.
			pathFinderSeed = World.Random.Range(1, 100000);
		}

		TroopPathFinderControls controls = new TroopPathFinderControls(Entity, pathFinderSeed, firstPass, isDefender);
		return Tiles.FindPath(this.CenterPosition, new Vector2(x, y), controls);
	}
	
	private bool EntityIsValidTarget(TileEntity buildingEntity)
	{
		return buildingEntity != null && buildingEntity.Status.Threat > 0
		                              && buildingEntity.Targetable
		                              && (Abilities.PrimaryAbility == null || Abilities.CanCastToTarget(buildingEntity, Abilities.PrimaryAbility))
		                              && TargetMatchesPreference(buildingEntity, PrimaryPreferences);
	}
	
	private TileEntity GetWallSegment(float x, float y)
	{
		TileContainer tile = this.Tiles.Get(x, y);
		if (tile != null)
		{
			return tile.GetWallSegment();
		}
		return null;
	}

	public override TileEntity PredictTargetForUi()
	{
		this.FindTargetAndSetPath();

		return this.TargetEntity;
	}

	public override void CelebrateEndOfBattle()
	{
		Velocity = Vector3.zero;
		battleOver = true;
	}

	public override void HandleGravity(float deltaTime)
	{
		if (Entity.CenterPosition.z > Entity.Position.FlightHeight)
		{
			Vector3 pos = Entity.CenterPosition;
			// Example: at 15 tiles/s, a 0.1 s frame lowers the unit by 1.5, clamped at flight
			// height.
			pos.z -= deltaTime * FALL_RATE;
			if (pos.z < Entity.Position.FlightHeight)
			{
				pos.z = Entity.Position.FlightHeight;
			}
			Entity.Position.SetCenterPosition(pos);
		}
	}
}
