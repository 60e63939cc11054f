using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Turns effect templates into effects on entities. A target that fully resists an effect's stack
/// key does not get it, and a stacking effect that is already on the target is refreshed instead
/// of added again.
/// </summary>
public class EffectsFactory : TileWorldComponent
{
	/// <summary>
	/// Puts effect on the cast's target; returns the effects made, or null when none.
	/// </summary>
	public List<EntityEffect> Add(CastData castData, EffectTemplate effect)
	{
		if (castData == null || castData.Target == null)
		{
			return null;
		}
		return Apply(castData.Target, effect);
	}

	public List<EntityEffect> SelfCast(TileEntity entity, EffectTemplate effect)
	{
		return Apply(entity, effect);
	}

	private List<EntityEffect> Apply(TileEntity target, EffectTemplate effect)
	{
		if (effect == null || target == null || target.IsRemoved || target.Effects == null)
		{
			return null;
		}
		if (!string.IsNullOrEmpty(effect.stackKey))
		{
			if (target.Effects.GetEffectResistance(effect.stackKey) >= 1f)
			{
				return null;
			}
			if (effect.effectTime != null && target.Effects.CountEffectsWithStackKey(effect.stackKey) > 0
				&& target.Effects.TryRefreshEffectsWithStackKey(effect.stackKey, effect.effectTime.max))
			{
				return null;
			}
		}
		EntityEffect entityEffect = Create(effect);
		target.Effects.AddEffect(entityEffect);
		return new List<EntityEffect> { entityEffect };
	}

	private static EntityEffect Create(EffectTemplate effect)
	{
		if (effect.timedAbilityEffect != null)
		{
			return new EntityTimedAbilityEffect(effect);
		}
		return new EntityEffect(effect);
	}
}
