/*
 * Holds an entity's active effects in a list sorted by descending Priority. It ticks them and
 * passes attack data and resistance queries through each effect in list order. Passive effects
 * from the parent are cast when the component is attached, unless world determinism is paused.
 * Adding or removing an effect raises an event, so listeners can react.
 */
using System;
using System.Collections.Generic;

public class EntityEffects : EntityComponent
{
	public readonly List<EntityEffect> List = new List<EntityEffect>();

	public event Action<EntityEffects, EntityEffect> EffectAdded;

	public event Action<EntityEffects, EntityEffect> EffectRemoved;

	/// <summary>
	/// The base call must come first, because World and EffectsCaster read through Entity. Each
	/// passive effect is cast with the entity as both caster and target, at its centre.
	/// </summary>
	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		global::com.torvinex.wolf.config.EffectTemplate[] passiveEffects = parent.GetPassiveEffects();
		if (passiveEffects != null && passiveEffects.Length > 0)
		{
			if (!this.World.Determinism.Paused)
			{
				CastData castData = new CastData(base.Entity, base.Entity, base.Entity.CenterPosition);
				foreach (global::com.torvinex.wolf.config.EffectTemplate ef in passiveEffects)
				{
					this.EffectsCaster.Add(castData, ef);
				}
			}
			else
			{
				Logger.LogCh("tileworld", new object[]
				{
					"Not spawning passive effects as world determinism is off."
				});
			}
		}
	}

	public override void Tick(float deltaTime)
	{
		// Iterating backwards lets an effect remove itself during its own Tick without the loop
		// skipping the next entry.
		for (int i = this.List.Count - 1; i >= 0; i--)
		{
			this.List[i].Tick(deltaTime);
		}
	}

	public void AddEffect(EntityEffect effect)
	{
		// Null effects are ignored, and so are effects for an entity that is already removed.
		if (effect == null || base.Entity.IsRemoved)
		{
			return;
		}
		this.List.Add(effect);
		// The comparator b minus a puts the highest priority first, so priorities 1, 5 and 3
		// become 5, 3 and 1. List.Sort is not stable, so effects with equal priority may change
		// order.
		this.List.Sort((EntityEffect a, EntityEffect b) => b.Priority - a.Priority);
		effect.SetParent(base.Entity);
		TileLogger.Log(this, () => "Gains effect " + effect + " -> " + ((effect.EffectTemplate == null) ? string.Empty : effect.EffectTemplate.id.ToString()));
		if (this.EffectAdded != null)
		{
			this.EffectAdded(this, effect);
		}
	}

	public void RemoveEffect(EntityEffect effect)
	{
		// Removing an effect that is not in the list does nothing: there is no OnRemoved call and
		// no event.
		if (this.List.Contains(effect))
		{
			this.List.Remove(effect);
			effect.OnRemoved();
			TileLogger.Log(this, () => "Lost effect " + effect + " -> " + ((effect.EffectTemplate == null) ? string.Empty : effect.EffectTemplate.id.ToString()));
			if (this.EffectRemoved != null)
			{
				this.EffectRemoved(this, effect);
			}
		}
	}

	/// <summary>
	/// Counts exact string matches, so a null key matches effects whose StackKey is null.
	/// </summary>
	public int CountEffectsWithStackKey(string stackKey)
	{
		int count = 0;
		this.List.ForEach(delegate(EntityEffect eff)
		{
			if (eff.StackKey == stackKey)
			{
				count++;
			}
		});
		return count;
	}

	/// <summary>
	/// Picks the matching effect with the least positive time left and extends it only if
	/// effectTime is longer. With remaining times 2 and 5 and an effectTime of 4, the first is set
	/// to 4 and the method returns true. With an effectTime of 1, it returns false. Expired effects
	/// are ignored.
	/// </summary>
	public bool TryRefreshEffectsWithStackKey(string stackKey, float effectTime)
	{
		EntityEffect bestChoice = null;
		this.List.ForEach(delegate(EntityEffect eff)
		{
			if (eff.StackKey == stackKey && eff.timeLeft > 0f)
			{
				if (bestChoice == null || eff.timeLeft < bestChoice.timeLeft)
				{
					bestChoice = eff;
				}
			}
		});
		if (bestChoice != null && bestChoice.timeLeft < effectTime)
		{
			bestChoice.SetTimeLeft(effectTime);
			return true;
		}
		return false;
	}

	public void ModifyProduceAttack(AttackData attackData)
	{
		// The count is read once, so effects added during the loop are not visited.
		int effectCount = this.List.Count;
		for (int i = 0; i < effectCount; i++)
		{
			this.List[i].ProduceAttack(attackData);
		}
	}

	public void ModifyReceiveAttack(AttackData attackData)
	{
		int effectCount = this.List.Count;
		for (int i = 0; i < effectCount; i++)
		{
			this.List[i].ReceiveAttack(attackData);
		}
	}

	public float GetResistance(string resistType)
	{
		if (string.IsNullOrEmpty(resistType))
		{
			return 0f;
		}
		// Each effect takes the running value and returns a new one, so the result depends on
		// priority order.
		float resistance = 0f;
		int count = this.List.Count;
		for (int i = 0; i < count; i++)
		{
			resistance = this.List[i].GetResistance(resistType, resistance);
		}
		// The message is null when resistance is zero. Otherwise the value is shown as a
		// percentage, so 0.25 appears as 25.00.
		TileLogger.Log(this, () => (resistance == 0f) ? null : string.Format("GetResistance to {0} = {1}", resistType, (resistance * 100f).ToString("0.00")));
		return resistance;
	}

	public float GetEffectResistance(string effectStackkey)
	{
		if (string.IsNullOrEmpty(effectStackkey))
		{
			return 0f;
		}
		float resistance = 0f;
		int count = this.List.Count;
		for (int i = 0; i < count; i++)
		{
			resistance = this.List[i].GetEffectResistance(effectStackkey, resistance);
		}
		return resistance;
	}

	/// <summary>
	/// Forwards removal to every effect. The list itself is not cleared.
	/// </summary>
	public override void OnRemoved()
	{
		int count = this.List.Count;
		for (int i = 0; i < count; i++)
		{
			this.List[i].OnRemoved();
		}
	}
}
