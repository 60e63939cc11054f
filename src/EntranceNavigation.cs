/*
 * Moves an entity into the base along a path driven by a VehicleSubNavigationEntrance, with the
 * flying override on for the whole trip. StartEntrance must run before any Tick, since it creates
 * the sub-navigation and may pick an enemy near the target point. Each Tick drives the
 * sub-navigation and marks the entrance finished when the path ends, a newly entered tile holds a
 * wall segment, the chosen enemy comes into primary ability range, or an attack is received.
 * EndEntrance then clears flying, lands the entity and returns the chosen enemy.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// This class is responsible for entrance of an entity from world boundary to the base.
/// </summary>
public class EntranceNavigation : EntityNavigation
{
	private bool isFinished;
	private VehicleSubNavigationEntrance subNavigation;
	private bool targetable;
	private EntranceTemplate template;
	private TileEntity enemyAtTarget;

	public bool IsComplete()
	{
		return isFinished;
	}

	public void StartEntrance(Vector2 target, EntranceTemplate entranceTemplate)
	{
		template = entranceTemplate;
		AnnounceWhenAttackedByTroop();
		Entity.Position.SetFlyingOverride(true);
		Travelling = true;

		if (GameFeatures.Instance.GamePlay_AttackDragTarget)
		{
			// With the feature off, enemyAtTarget stays null, so EndEntrance returns null and the
			// range check never ends the entrance.
			enemyAtTarget = FindTargetForAbility(Abilities.PrimaryAbility, 0, true, target, null, GameFeatures.Instance.GamePlay_AttackDragTargetRangeSq);
		}
		subNavigation = new VehicleSubNavigationEntrance();
		subNavigation.Init(Entity);
		subNavigation.SetEntrance(entranceTemplate);
		subNavigation.SetTargetPosition(target);
		targetable = !entranceTemplate.ignoredByDefences;
	}

	public TileEntity EndEntrance()
	{
		Travelling = false;
		Entity.Position.SetFlyingOverride(false);
		this.Entity.Position.SetCenterPosition(new Vector3(Entity.CenterPosition.x, Entity.CenterPosition.y, Entity.Position.FlightHeight));
		return enemyAtTarget;
	}

	public override void Tick(float deltaTime)
	{
		ApplyNavigation(deltaTime);
	}

	protected override void ApplyNavigation(float deltaTime)
	{
		if (!isFinished)
		{
			// Read before Drive, so a wall only ends the entrance when the entity moves onto a new
			// tile, not when it starts on one.
			TileContainer startTile = this.Entity.World.Tiles.Get(this.Entity.CenterPosition.x, this.Entity.CenterPosition.y);
			subNavigation.Drive(deltaTime);
			if (subNavigation.HasReachedEndOfPath())
			{
				isFinished = true;
			}
			
			//while entering if it comes at the wall segment, destroy the wall
			if (template == null || !template.ignoresWalls)
			{
				TileContainer tile = this.Entity.World.Tiles.Get(this.Entity.CenterPosition.x, this.Entity.CenterPosition.y);
				if (startTile != tile && tile.GetWallSegment() != null)
				{
					isFinished = true;
				}
			}

			if (enemyAtTarget != null)
			{
				if (Abilities.IsTargetInRangeForAbility(enemyAtTarget, Abilities.PrimaryAbility))
				{
					isFinished = true;
				}
			}
		}
	}

	public override bool ReachedTargetPosition()
	{
		Vector3 checkPosition = this.targetPosition;
		checkPosition.z = this.Position.CenterPosition.z;
		// Counts as reached within 0.75, or once the entity is both left of and above the target
		// point.
		return Position.IsInRange(checkPosition, 0.75f) || (Position.CenterPosition.x < checkPosition.x && Position.CenterPosition.y > checkPosition.y);
	}

	protected override void OnReceivedAttack(EntityStatus status, AttackData attack)
	{
		this.isFinished = true;
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		var pos = subNavigation.GetProjectedViewPosition(deltaTime);
		// The view's vertical axis takes the model's height (z).
		pos.y = this.Entity.CenterPosition.z;
		return pos;
	}

	public override bool IsTargetable()
	{
		return targetable;
	}

	public List<Vector2> GetPath(float resolution)
	{
		return subNavigation.GetPath(resolution);
	}
}
