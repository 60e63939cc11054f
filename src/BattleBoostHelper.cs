using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Casts a battle boost: its ability goes off at the point it was dropped on, hitting every
/// entity in the ability's range there (the caster's own side for a heal, the enemy otherwise),
/// and its effects go on each of them.
/// </summary>
public static class BattleBoostHelper
{
	public static void Cast(CastData castData, BattleBoost boost)
	{
		AbilityTemplate ability = boost != null ? boost.ability : null;
		TileEntity caster = castData != null ? castData.Producer : null;
		if (ability == null || caster == null || caster.World == null)
		{
			return;
		}
		TileWorld world = caster.World;
		EntityOwner side = caster.AssumedOwner;
		bool heals = ability.damage != null && ability.damage.max < 0f;
		List<TileEntity> targets = new List<TileEntity>();
		float reach = ability.range != null ? ability.range.max : 0f;
		world.Tiles.ForEachEntityInRange(castData.TargetPosition, 0f, reach, (target, distance) =>
		{
			if (target != caster && (heals ? target.AssumedOwner == side : side.IsEnemy(target)))
			{
				targets.Add(target);
			}
			return true;
		}, true);
		if (targets.Count == 0)
		{
			// Nothing is in range; the cast still goes off at the point, so it is shown.
			world.AbilitiesCaster.Cast(ability, new CastData(caster, null, castData.TargetPosition));
		}
		foreach (TileEntity target in targets)
		{
			CastData hit = new CastData(caster, target, castData.TargetPosition);
			world.AbilitiesCaster.Cast(ability, hit);
			foreach (EffectTemplate effect in ability.effects)
			{
				world.EffectsCaster.Add(hit, effect);
			}
		}
	}
}
