/*
 * Runs a healer technique that casts its ability on one target after another, never twice on the
 * same target, up to maxNumCasts. Casts wait until delayBeforeSpawning has passed, and after the
 * last one delayAfterSpawning must run out before IsComplete is true. OnCastFinished records the
 * target, counts the cast and looks for the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EntityHealerNavigation : TechniqueNavigation
{
	private int castsDone = 0;
	private TechniqueHealer technique;
	private List<TileEntity> targetsCast;

	private float startCountdown = 0f;
	private float endCountdown = 0f;
	
	public EntityHealerNavigation()
	{
	}

	public override bool IsComplete()
	{
		return castsDone >= technique.maxNumCasts && endCountdown <= 0f;
	}

	public override void StartTechnique( Vector2 targetPos, TechniqueTemplate tech )
	{
		base.StartTechnique( targetPos, tech );

		targetsCast = new List<TileEntity>();
		this.technique = tech as TechniqueHealer;

		FindSpecialAttackTarget( targetPos );

		startCountdown = technique.delayBeforeSpawning;
		endCountdown = technique.delayAfterSpawning;
	}

	public override void EndTechnique()
	{
		
	}

	public override void Tick( float deltaTime )
	{
		if ( startCountdown >= 0f )
		{
			startCountdown -= deltaTime;
		}

		if ( castsDone >= technique.maxNumCasts && endCountdown >= 0f )
		{
			endCountdown -= deltaTime;
		}
		
		ApplyNavigation( deltaTime );
	}

	protected override void ApplyNavigation(float deltaTime)
	{
		if ( !Busy )
		{
			if ( TargetEntity == null || !TargetEntity.Targetable )
			{
				FindSpecialAttackTarget( Entity.CenterPosition );
				// A search that finds nothing still counts as a cast, so the technique ends when
				// targets run out: with maxNumCasts 3 and one valid target, one cast plus two
				// empty searches reach 3.
				if ( TargetEntity == null )
				{
					++castsDone;
				}
			}

			if ( TargetEntity != null && Entity.Abilities.IsTargetInRangeForAbility( TargetEntity, technique.abilityToCast, true ) && Entity.Abilities.CanCastToTarget( TargetEntity, technique.abilityToCast ) && startCountdown <= 0f )
			{
				Entity.Abilities.CastCustomAbility( technique.abilityToCast, new CastData( Entity, TargetEntity, TargetEntity.CenterPosition ), OnCastFinished );
			}
		}
	}

	private void OnCastFinished( AbilityState ability, CastData cast )
	{
		targetsCast.Add( cast.Target );
		++castsDone;
        SetTargetEntity( null, false, false );
		FindSpecialAttackTarget( Entity.CenterPosition );
	}

	private void FindSpecialAttackTarget( Vector3 position )
	{
		// targetsCast keeps already-treated entities out of the search.
		TileEntity t = FindTargetForAbility( technique.abilityToCast, 0f, true, position, targetsCast );
		SetTargetEntity( t, false, false );

		if ( TargetEntity != null )
		{
			targetPosition = TargetEntity.CenterPosition;
		}
	}
}
