/*
 * Flies an air technique as a strafing attack followed by a return flight. StartTechnique records
 * the start point and hit count, forces flying and builds the air sub-navigation that every later
 * step drives. Tick finds a target near the technique point and lays two circling laps around it.
 * ApplyNavigation follows the laps and casts the ability whenever it is in range, and
 * OnCastComplete counts the hits down. When hits run out or the target is removed, StartFlyingHome
 * replaces the path with a hook back to the start, and doneSpecialAttack then ends the technique.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EntityFighterJetNavigation : TechniqueNavigation
{
	private const float TIME_BEFORE_BANK = 0.5f;
	private const float TIME_FLYING_HOME = 0.1f;

	private bool doneSpecialAttack = false;
	private int attacksToDo = 0;
	private Vector3 techniqueTarget = Vector3.zero;
	private TechniqueAir technique;
	private VehicleSubNavigationAir airNavigation;
	private Vector3 startPos = Vector3.zero;
	private float flyingHomeTime = 0f;
    private bool flyingHome = false;
    private float flightTime = 0f;
    private bool prevLeft = false;
    private Vector3 prevVelocity = Vector3.zero;
    private Vector3 prevUp = Vector3.up;

	public EntityFighterJetNavigation()
	{
	}

	public override bool IsComplete()
	{
		return doneSpecialAttack;
	}

	public override void StartTechnique( Vector2 targetPosition, TechniqueTemplate technique )
	{
		base.StartTechnique( targetPosition, technique );

        startPos = Entity.CenterPosition;
		techniqueTarget = targetPosition;
		this.technique = technique as TechniqueAir;

		attacksToDo = this.technique.numHits;

		Entity.Position.SetFlyingOverride( true );

		airNavigation = new VehicleSubNavigationAir();
		airNavigation.Init( Entity );
        airNavigation.SetTechnique( technique );
        flightTime = 0f;
	}

	public override Vector3? GetTechniqueTarget()
	{
		return base.GetTechniqueTarget() ?? techniqueTarget;
	}

	public override void EndTechnique()
	{
		Entity.Position.SetFlyingOverride( false );
	}

	public override void Tick( float deltaTime )
	{
		if ( flyingHome )
		{
			flyingHomeTime += deltaTime;
		}

        flightTime += deltaTime;

		// A target is sought only while hits remain and none is held; the laps are laid at once,
		// so circling starts on the same tick.
		if ( attacksToDo > 0 && TargetEntity == null )
		{
			FindSpecialAttackTarget();
			InitStrafeRun();

			if ( TargetEntity != null )
			{
				Vector3 target = TargetEntity.CenterPosition;

				if ( technique != null && technique is TechniqueAir )
				{
					target.z = (technique as TechniqueAir).flightHeight;
				}

				SetTravelTarget( target );
			}
		}

		// A removed target ends the attack early; the flyingHome check keeps the return path from
		// being rebuilt every tick.
		if ( TargetEntity != null && TargetEntity.IsRemoved && !flyingHome )
		{
			attacksToDo = 0;
			StartFlyingHome();
		}
        

		ApplyNavigation( deltaTime );

		// Without returnToStartPos the technique ends as soon as the jet is over a tile holding
		// neither a building nor a wall segment, without waiting for the return path to finish.
		if ( flyingHome && technique != null && !technique.returnToStartPos )
		{
			TilePosition tilePos = Entity.Position.Tile;
			TileContainer container = Entity.World.Tiles.Get( tilePos.x, tilePos.y );
			if ( container != null && container.GetContainedBuilding() == null && container.GetWallSegment() == null )
			{
				doneSpecialAttack = true;
			}
		}
	}

	private void InitStrafeRun()
	{
		if ( TargetEntity != null )
		{
			// Crossing with +z turns d a quarter turn in the ground plane, so leftD lies sideways
			// to the approach line and n points from the jet to the target.
			Vector3 d = TargetEntity.CenterPosition - CenterPosition;
			Vector3 leftD = Vector3.Cross( d, new Vector3( 0, 0, 1) ).normalized;
			Vector3 n = d.normalized;

			float radius = 10f;
			if ( technique != null && technique is TechniqueAir )
			{
				radius = (technique as TechniqueAir).flightPathRadius;
			}

			List<Vector3> points = new List<Vector3>();
			points.Add( Entity.CenterPosition );

			// The laps go around whichever side of the target lies closer to a point two units
			// ahead of the jet, so the jet turns the way it already faces.
			float sqrDist = ( TargetEntity.CenterPosition + leftD - (Entity.CenterPosition + Entity.Position.Facing*2f) ).sqrMagnitude;
			float sqrDistOther = ( TargetEntity.CenterPosition - leftD - (Entity.CenterPosition + Entity.Position.Facing*2f) ).sqrMagnitude;
			if ( sqrDistOther < sqrDist )
			{
				leftD *= -1f;
			}

			points.Add( TargetEntity.CenterPosition + leftD * radius * 0.7f - n * radius * 0.7f );

			// Each pass adds eight points around the target, with the diagonals at 0.7 of radius
			// on both axes (about 0.99 of radius away), and ends on the entry point; with radius
			// 10 the entry is target + 7·leftD − 7·n, and the list holds 18 points.
			for ( int i=0; i<2; ++i )
			{
				points.Add( TargetEntity.CenterPosition + leftD * radius );
				points.Add( TargetEntity.CenterPosition + leftD * radius * 0.7f + n * radius * 0.7f );
				points.Add( TargetEntity.CenterPosition + n * radius );
				points.Add( TargetEntity.CenterPosition - leftD * radius * 0.7f + n * radius * 0.7f );
				points.Add( TargetEntity.CenterPosition - leftD * radius );
				points.Add( TargetEntity.CenterPosition - leftD * radius * 0.7f - n * radius * 0.7f );
				points.Add( TargetEntity.CenterPosition - n * radius );
				points.Add( TargetEntity.CenterPosition + leftD * radius * 0.7f - n * radius * 0.7f );
			}

			airNavigation.CutPathAtCurrent();
			for ( int i=0; i<points.Count; ++i )
			{
				airNavigation.AppendTargetPosition( points[i] );
			}
		}
	}

	protected override void ApplyNavigation( float deltaTime )
	{
		if ( !doneSpecialAttack )
		{
			airNavigation.Drive( deltaTime );

			// Busy keeps a second cast from starting while one is under way; each finished cast
			// reports through OnCastComplete.
			if ( attacksToDo > 0 && !Busy && TargetEntity != null && technique != null && technique.abilityToCast != null && Entity.Abilities.IsTargetInRangeForAbility( TargetEntity, technique.abilityToCast, false ) && Entity.Abilities.CanCastToTarget( TargetEntity, technique.abilityToCast ) )
			{
				Entity.Abilities.CastCustomAbility( technique.abilityToCast, CreateCastData( Entity, TargetEntity, TargetEntity.CenterPosition ), OnCastComplete );
			}
		}


		// At the path's end: another lap while hits remain, completion once a return flight has
		// lasted TIME_FLYING_HOME, otherwise the return begins. A return path that ends sooner
		// waits for a later tick.
		if ( airNavigation.TargetReached() )
		{
			if ( attacksToDo > 0 )
			{
				InitStrafeRun();
			}
			else if ( flyingHome && flyingHomeTime >= TIME_FLYING_HOME )
			{
				doneSpecialAttack = true;
			}
			else if ( !flyingHome )
			{
				StartFlyingHome();
			}
		}
	}

	private void StartFlyingHome()
	{
		flyingHome = true;
		airNavigation.CutPathAtCurrent();

		Vector3 start = Entity.CenterPosition + Entity.Position.Facing * technique.flightPathRadius;
		airNavigation.AppendTargetPosition( start );

		Vector3 d = startPos - CenterPosition;
		Vector3 leftD = Vector3.Cross( d, new Vector3( 0, 0, 1) ).normalized;
		Vector3 n = d.normalized;

		// leftD is flipped unless it points at least slightly along the current facing (dot
		// product above 1/(2·radius)), so the hook bends the way the jet already heads.
		if ( ( CenterPosition + leftD - start ).sqrMagnitude > technique.flightPathRadius * technique.flightPathRadius )
		{
			leftD *= -1f;
		}

		// The return hooks around startPos at 1.2 times the radius: with radius 10 it goes 12
		// beside it, then 12 beside and 12 beyond along n, then 12 beyond, then onto it.
		float radius = technique.flightPathRadius * 1.2f;

		airNavigation.AppendTargetPosition( startPos + leftD * radius );
		airNavigation.AppendTargetPosition( startPos + n * radius + leftD * radius );
		airNavigation.AppendTargetPosition( startPos + n * radius );
		airNavigation.AppendTargetPosition( startPos );
	}

	private void OnCastComplete( AbilityState arg1, CastData arg2 )
	{
		--attacksToDo;

		if ( attacksToDo <= 0 )
		{
			StartFlyingHome();
		}
	}

	private void FindSpecialAttackTarget()
	{
		if ( technique != null && technique.abilityToCast != null )
		{
			// Candidates are searched around techniqueTarget within 80% of the ability's maximum
			// range.
			TileEntity t = FindTargetForAbility( technique.abilityToCast, technique.abilityToCast.range.max * 0.8f, true, techniqueTarget );
			SetTargetEntity( t, false, false );
		}

		if ( TargetEntity != null )
		{
			targetPosition = TargetEntity.CenterPosition;
		}
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		Vector3 pos = airNavigation.GetProjectedViewPosition( deltaTime );
		pos.y = Entity.CenterPosition.z;
		return pos;
	}

	public override bool ReachedTargetPosition()
	{
		// Using the jet's own height makes this a ground-plane check: being within 0.75
		// horizontally counts at any altitude.
		Vector3 t = targetPosition;
		t.z = Position.CenterPosition.z;
		return Position.IsInRange(t, 0.75f);
	}

    protected override Quaternion GetProjectedViewOrientationInternal( float deltaTime )
    {
        // Banking applies only after TIME_BEFORE_BANK seconds of flight and before any
        // return-flight time has built up.
        if ( Entity.Position.LastFacing != Vector3.zero && flightTime >= TIME_BEFORE_BANK && flyingHomeTime <= 0f )
        {
            Vector3 pos = base.GetProjectedViewOrientationInternal( deltaTime ) * Vector3.forward;
            Vector3 up = base.GetProjectedViewOrientationInternal( deltaTime ) * Vector3.right;

            Vector2 lastFacingXY = new Vector2( Entity.Position.LastFacing.x, Entity.Position.LastFacing.y );
            Vector2 facingXY = new Vector2( Entity.Position.Facing.x, Entity.Position.Facing.y );

            float angle = Vector3.Angle( facingXY, lastFacingXY );
            Vector3 cross = Vector3.Cross( facingXY, lastFacingXY );
            if ( cross.z < 0 )
            {
                angle = -angle;
            }

            // RotateTowards takes radians, so the degree angle times 0.1 sets the tilt: a 5° turn
            // leans up 0.5 rad toward the model's right, and a negative angle leans the other way.
            Vector3 maxRot = Vector3.RotateTowards( Vector3.up, up, angle * TIME_FLYING_HOME, 0f );

            // prevUp eases toward that tilt at 6 rad per second of frame time (Time.deltaTime, not
            // the deltaTime argument), smoothing the roll.
            prevUp = Vector3.RotateTowards( prevUp, maxRot, Time.deltaTime * 6f, 0f );

            Quaternion bank = Quaternion.LookRotation( pos, prevUp );

            return bank;
        }
        else
        {
            return base.GetProjectedViewOrientationInternal( deltaTime );
        }
    }
}
