using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Sends casts out into the world: the hit lands on the cast's target, scaled by the producer's
/// damage multiplier.
/// </summary>
public class AbilityCaster : TileWorldComponent
{
	public event Action<AbilityTemplate, CastData> Casted;

	public void Cast(AbilityTemplate ability, CastData castData)
	{
		if (ability == null || castData == null)
		{
			return;
		}
		if (Casted != null)
		{
			Casted(ability, castData);
		}
		TileEntity target = castData.Target;
		if (target == null || target.IsRemoved || ability.damage == null)
		{
			return;
		}
		float damage = ability.damage.min == ability.damage.max ? ability.damage.max : World.Random.Range(ability.damage.min, ability.damage.max);
		if (castData.Producer != null && castData.Producer.Template != null)
		{
			damage *= castData.Producer.Template.damageMultiplier;
		}
		target.Status.ReceiveAttack(new AttackData(castData.Producer, target, damage, ability.id, 0));
	}

	/// <summary>
	/// Where a shot leaves its producer: the edge of the producer facing the target, at the
	/// producer's height. With randomise the point is moved a little by the world's random.
	/// </summary>
	public static Vector3 GenerateSpawnPosition(CastData castData, AbilityTemplate ability, TileWorld world, bool randomise)
	{
		TileEntity producer = castData.Producer;
		if (producer == null)
		{
			return castData.TargetPosition;
		}
		Vector3 from = producer.CenterPosition;
		Vector3 to = castData.Target != null ? castData.Target.CenterPosition : castData.TargetPosition;
		Vector3 dir = to - from;
		dir.z = 0f;
		Vector3 spawn = from;
		if (dir.sqrMagnitude > 0.0001f)
		{
			spawn += dir.normalized * producer.Position.PhysicalRadius;
		}
		if (randomise && world != null)
		{
			spawn.x += world.Random.Range(-0.25f, 0.25f);
			spawn.y += world.Random.Range(-0.25f, 0.25f);
		}
		return spawn;
	}
}
