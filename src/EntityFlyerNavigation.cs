/*
 * Steers a flying troop on repeated strafing passes at its current target. SetParent forces
 * flying, sets up an air sub-navigation with the troop's speed and flight height, picks a first
 * target and faces it. Tick picks a new target whenever the current one is gone, removed or
 * untargetable and plans a path to it. ApplyNavigation replans whenever the sub-navigation reaches
 * its target or path end, then drives it every tick.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityFlyerNavigation : EntityNavigation
{
	private VehicleSubNavigationAir airNavigation;
    private bool prevLeft = false;
    private Vector3 prevVelocity = Vector3.zero;
    private Vector3 prevUp = Vector3.up;

	public EntityFlyerNavigation()
	{
	}

	public override void SetParent( TileEntity parent )
	{
		base.SetParent( parent );

		Entity.Position.SetFlyingOverride( true );

		airNavigation = new VehicleSubNavigationAir();
		airNavigation.Init( Entity );
		airNavigation.SetData( TroopUtils.GetSpeed( Entity.TemplateAsTroop ), TroopUtils.GetFlightHeight( Entity.TemplateAsTroop ) );

		FindAndSetTargetNav( false );

		Entity.Position.FaceToTarget();
	}

	protected override void OnPreferenceOverrideChanged()
	{
		base.OnPreferenceOverrideChanged();

		// A non-empty preference override drops the current target and resets navigation, so the
		// next Tick searches under the new preferences.
		if ( OverridePreferences != null && OverridePreferences.Length > 0 )
		{
			TileLogger.LogNav( this, () => "OnPreferenceOverrideChanged" );
			SetTargetEntity( null, false, false );
			ResetNavigation();
		}
	}

	public override void Tick(float deltaTime)
	{
		if ( TargetEntity == null || TargetEntity.IsRemoved || !TargetEntity.Targetable )
		{
			FindAndSetTargetNav( false );
			if ( TargetEntity != null && ! TargetEntity.IsRemoved && TargetEntity.Targetable )
			{
				CalcStrafeRun();
			}
		}

		ApplyNavigation( deltaTime );
	}

	private void CalcStrafeRun()
	{
		// Without a target the path aims one unit behind the flyer.
		Vector3 target = Entity.CenterPosition - Entity.Position.Facing;

		if ( TargetEntity != null )
		{
			target = TargetEntity.CenterPosition;

			float radius = EntityTemplateCommonUtils.GetPhysicalRadius( TargetEntity.Template );
			// Aiming at a random point within half the target's physical radius on x and y varies
			// each pass.
			if ( radius > 0 )
			{
				target.x += Entity.World.Random.Range( -radius*0.5f, radius*0.5f );
				target.y += Entity.World.Random.Range( -radius*0.5f, radius*0.5f );
			}
		}

		List<Vector3> path = new List<Vector3>();

		Vector3 start = Entity.CenterPosition + Entity.Position.Facing * 0.5f;
		path.Add( start );
		Vector3 seg0 = start;

		Vector3 ray = start + Entity.Position.Facing * 3f;
		path.Add( ray );

		Vector3 toEnd = target - seg0;
		float finalAngle = Vector3.Angle( ray - seg0, toEnd );
		float turnDir = 1;

		// A positive cross z means the target lies counterclockwise of the heading; turnDir −1
		// then makes leftVec point that way, so the curve bends toward the target.
		Vector3 cross = Vector3.Cross( ray - seg0, toEnd );
		
		if ( cross.z > 0 )
		{
			turnDir = -1;
		}

		// Each step extends the heading by a quarter of the last segment plus one unit sideways,
		// until the target is within 60° of the heading or 11 extra points have been added.
		for ( int i = 10; finalAngle > 60 && i >= 0; --i )
		{
			Vector3 leftVec = Vector3.Cross( ray - seg0, new Vector3( 0, 0, turnDir ) ).normalized;
			Vector3 p = ray + (ray - seg0) * 0.25f + leftVec;

			seg0 = ray;
			ray = p;

			toEnd = target - seg0;

			finalAngle = Vector3.Angle( ray - seg0, toEnd );

			path.Add( ray );
		}

		Vector3 rem = target - ray;
		Vector3 remNormal = rem.normalized;

		float remLength = rem.magnitude;
		// Straight run to the target with a point every 3 units: a remaining length of 8 adds
		// points at 1, 4 and 7, then the target itself.
		for ( int i=1; i<remLength; i += 3 )
		{
			path.Add( ray + remNormal * i );
		}

		path.Add( target );

		airNavigation.ClearPath();
		airNavigation.SetTargetPosition( path[0] );
		for ( int i=1; i<path.Count; i++ )
		{
			airNavigation.AppendTargetPosition( path[i] );
		}
	}

	protected override void ApplyNavigation( float deltaTime )
	{
		if ( airNavigation.TargetReached() || airNavigation.HasReachedEndOfPath() )
		{
			CalcStrafeRun();
		}

		airNavigation.Drive( deltaTime );
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		Vector3 pos = airNavigation.GetProjectedViewPosition( deltaTime );
		pos.y = Entity.CenterPosition.z;
		return pos;
	}

	protected override Quaternion GetProjectedViewOrientationInternal( float deltaTime )
	{
		if ( Entity.Position.LastFacing != Vector3.zero )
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

			// Degrees times 0.1 become radians of tilt toward the model's right, eased at 6 rad
			// per second of frame time; unlike the fighter jet there is no timing gate.
			Vector3 maxRot = Vector3.RotateTowards( Vector3.up, up, angle * 0.1f, 0f );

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
