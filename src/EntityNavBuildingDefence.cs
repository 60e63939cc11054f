/*
 * Chooses targets for a defensive building. In a peaceful setup it adds itself as a busy locker
 * when attached, and Tick does nothing while busy or without a primary ability. While enemies
 * exist, it searches again after a random 0.2–1 s delay whenever its target is gone, untargetable
 * or out of range, but only when the tile system allows a search this cycle.
 */
using UnityEngine;

public class EntityNavBuildingDefence : EntityNavigation
{
	private float delayLeft;
	
	public EntityNavBuildingDefence()
	{
	}

	public override void SetParent( TileEntity parent )
	{
		base.SetParent( parent );

		if ( World.Setup.IsPeaceful )
		{
			Status.AddBusyLocker( this );
		}
	}

	public override void Tick(float deltaTime)
	{
		if ( Busy || Abilities.PrimaryAbility == null )
		{
			return;
		}

		base.Tick( deltaTime );
		if ( World.Owners.GetEnemyEntitiesCount( AssumedOwner ) > 0 )
		{
			delayLeft -= deltaTime;
			if ( delayLeft <= 0 )
			{
				TileEntity target = TargetEntity;
				if ( target == null || !target.Targetable || ! Abilities.IsTargetInRangeForAbility( target, Abilities.PrimaryAbility, false ) )
				{
					if ( Tiles.HasCycleToSearchEntity() )
					{
						delayLeft = World.Random.Range( 0.2f, 1f );
						FindAndSetTarget();
					}
				}
			}
		}
	}

	protected void FindAndSetTarget()
	{
		com.torvinex.wolf.config.AbilityTemplate ability = Abilities.PrimaryAbility;
		string[] preferences = PrimaryPreferences;

		bool hasPreference = preferences.Length > 0;
		TileEntity bestEntity = null;
		float bestDistance = float.MaxValue;
		Tiles.ForEachEntityInRange( CenterPosition, ability.range, ( TileEntity other, float distance ) => 
		{
			// Entities with zero threat, or that cannot be cast on, are skipped. The score is
			// distance minus a quarter of the threat, minus 100 on a preference match: distance 8
			// with threat 4 scores 7, or −93 if preferred. The lowest score wins.
			float td = other.Status.Threat;
			if ( td != 0 && Entity.Abilities.CanCastToTarget( other, ability ) )
			{
				distance -= td*0.25f;

				if ( hasPreference )
				{
					if ( TargetMatchesPreference( other, preferences ) )
					{
						distance -= 100;
					}
				}
				
				if ( distance < bestDistance )
				{
					bestEntity = other;
					bestDistance = distance;
				}
			}
			return true;
		}, true, Entity.Position.PhysicalRadius );
		Tiles.SearchedEntity();

		SetTargetEntity( bestEntity, false, false );
	}
}
