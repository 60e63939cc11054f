/*
 * Runs a ground gunner technique that drives toward a target and then fires the technique's
 * ability a set number of times. StartTechnique sets up a pathed vehicle sub-navigation, picks a
 * target near the technique point and loads the firing and post-firing delays. Each tick counts
 * the delays down and, while a target is held, DoNavigation either casts or drives. The technique
 * is complete once numHits casts have finished and the post-firing delay has run out.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class EntityGunnerNavigation : TechniqueNavigation
{
	private bool doneSpecialAttack = false;
	private bool donePostSpecialAttack = false;

	private TechniqueGunner technique;
	private float timeTurning = 0f;

	private VehicleSubNavigation _vehicleSubNavigation;

	const float MAX_ACTIVE_TIME = 15f;

	private int numHitsDone = 0;
	private float fireCountdown = 0f;
	private float endCountdown = 0f;

	private float activeTime = 0f;

	private bool reversing = false;
	private bool drivingThisFrame = false;

	/// <summary>
	/// Offset from the target entity's centre to the chosen point when the technique targets a
	/// location; it is added to the cast aim, the range check and the reported technique target.
	/// </summary>
	private Vector3 targetOffset = Vector3.zero;

	public EntityGunnerNavigation()
	{
	}

	public override bool IsComplete()
	{
		return numHitsDone >= technique.numHits && endCountdown <= 0f;
	}

	public override void StartTechnique( Vector2 targetPosition, TechniqueTemplate tech )
	{
		base.StartTechnique( targetPosition, tech );

		this.technique = tech as TechniqueGunner;
		_vehicleSubNavigation = new VehicleSubNavigationPathed();
		_vehicleSubNavigation.Init( Entity );
        _vehicleSubNavigation.SetTechnique( tech );

		FindSpecialAttackTarget( targetPosition );

		fireCountdown = technique.delayBeforeFiring;
		endCountdown = technique.delayAfterFiring;

		if ( tech.targetsLocation && TargetEntity != null )
		{
			targetOffset = new Vector3( targetPosition.x, targetPosition.y ) - TargetEntity.CenterPosition;

			if ( _vehicleSubNavigation != null )
			{
				_vehicleSubNavigation.SetTargetPosition( targetPosition );
			}
		}
	}

	public override void EndTechnique()
	{
		
	}

	public override void Tick( float deltaTime )
	{
		activeTime += deltaTime;

		if ( fireCountdown >= 0f )
		{
			fireCountdown -= deltaTime;
		}

		// The post-firing countdown starts only once every hit is done.
		if ( numHitsDone >= technique.numHits && endCountdown >= 0f )
		{
			endCountdown -= deltaTime;
		}

		if ( TargetEntity != null )
		{
			DoNavigation( deltaTime );
		}
	}

	protected override void ApplyNavigation(float deltaTime)
	{
		DoNavigation( deltaTime );
	}

	private void DoNavigation( float deltaTime )
	{
		drivingThisFrame = false;

		if ( TargetEntity == null || !TargetEntity.Targetable )
		{
			FindSpecialAttackTarget( Entity.CenterPosition );
		}

		// While Busy, nothing happens. When casting is allowed but fireCountdown or the hit count
		// blocks it, the gunner stands still instead of driving.
		if ( !Busy )
		{
			if ( ShouldCastNow() )
			{
				if ( fireCountdown <= 0f && numHitsDone < technique.numHits )
				{
					Entity.Abilities.CastCustomAbility( technique.abilityToCast, CreateCastData( Entity, TargetEntity, TargetEntity.CenterPosition, targetOffset ), OnAttackDone );
				}
			}
			else
			{
				drivingThisFrame = true;
				_vehicleSubNavigation.Drive( deltaTime );

				Travelling = !ReachedTargetPosition();
			}
		}
	}

	private bool ShouldCastNow()
	{
		if ( TargetEntity != null )
		{
			// Casting is allowed when the offset aim point is in range and the ability can hit the
			// target, or after MAX_ACTIVE_TIME (15 s) regardless of range.
			if ( ( Entity.Abilities.IsTargetPositionInRangeForAbility( TargetEntity.CenterPosition + targetOffset, technique.abilityToCast, true ) && Entity.Abilities.CanCastToTarget( TargetEntity, technique.abilityToCast ) )
				|| activeTime > MAX_ACTIVE_TIME )
			{
				return true;
			}
		}

		return false;
	}

	private void OnAttackDone( AbilityState arg1, CastData arg2 )
	{
		++numHitsDone;
	}

	private void FindSpecialAttackTarget( Vector3 position )
	{
		TileEntity t = FindTargetForAbility( technique.abilityToCast, 0f, true, position );
		SetTargetEntity( t, false, false );

		if ( TargetEntity != null )
		{
			Vector3 diff = Entity.CenterPosition - TargetEntity.CenterPosition;
			float dist = diff.magnitude;
			float radii = 0f;
			if ( Entity != null && Entity.Template != null )
			{
				radii += EntityTemplateCommonUtils.GetPhysicalRadius( Entity.Template );
			}
			if ( TargetEntity.Template != null )
			{
				radii += EntityTemplateCommonUtils.GetPhysicalRadius( TargetEntity.Template );
			}
			// sq is the gap between the two bodies: the centre distance minus both physical radii.
			float sq = dist - radii;
			// If the gunner is too close for the minimum range, it backs off to mid-range. At
			// distance 5 with radii 1 and 1 the gap is 3; with range 4–10 the goal becomes 9 from
			// the target centre toward the gunner, and reversing turns the view around.
			if ( technique.abilityToCast != null && technique.abilityToCast.range != null && technique.abilityToCast.range.min > sq )
			{
				float range = (technique.abilityToCast.range.min + technique.abilityToCast.range.max) * 0.5f + radii;
				diff = diff / dist * range;
				targetPosition = TargetEntity.CenterPosition + diff;
				reversing = true;
			}
			else
			{
				targetPosition = TargetEntity.CenterPosition;
			}

			_vehicleSubNavigation.SetTargetPosition( targetPosition + targetOffset );
		}
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		// The sub-navigation's projected position is used only in frames where it actually drove.
		if ( drivingThisFrame )
		{
			return _vehicleSubNavigation.GetProjectedViewPosition( deltaTime );
		}
		else
		{
			return base.GetProjectedViewPosInternal( deltaTime );
		}
	}

	protected override Quaternion GetProjectedViewOrientationInternal( float deltaTime )
	{
		Quaternion orientation = base.GetProjectedViewOrientationInternal( deltaTime );
		if ( reversing )
		{
			orientation *= Quaternion.Euler( 0f, 180f, 0f );
		}
		return orientation;
	}

	public override Vector3? GetTechniqueTarget()
	{
		if ( TargetEntity != null )
		{
			return TargetEntity.CenterPosition + targetOffset;
		}
		return null;
	}
}
