using com.torvinex.wolf.config;

/// <summary>
/// An effect on an entity, made from an effect template: it lasts a time drawn from the template's
/// effect time (or for good when none is set), changes resistances as its resist part says, and
/// puts the entity to sleep while it lasts when it is a sleep effect. Subclasses add their own
/// behaviour through the attack and tick hooks.
/// </summary>
public class EntityEffect : EntityComponent
{
	public readonly EffectTemplate EffectTemplate;
	public float timeLeft;
	private bool timed;
	private bool sleeping;

	public EntityEffect() : this(null)
	{
	}

	public EntityEffect(EffectTemplate effectTemplate)
	{
		EffectTemplate = effectTemplate;
	}

	public virtual int Priority
	{
		get { return EffectTemplate != null ? EffectTemplate.priority : 0; }
	}

	public virtual string StackKey
	{
		get { return EffectTemplate != null ? EffectTemplate.stackKey : string.Empty; }
	}

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		if (EffectTemplate != null && EffectTemplate.effectTime != null && EffectTemplate.effectTime.max > 0f)
		{
			timed = true;
			timeLeft = EffectTemplate.effectTime.min >= EffectTemplate.effectTime.max
				? EffectTemplate.effectTime.max
				: World.Random.Range(EffectTemplate.effectTime.min, EffectTemplate.effectTime.max);
		}
		if (EffectTemplate != null && EffectTemplate.sleep != null)
		{
			sleeping = true;
			parent.PauseForComponent(this);
		}
	}

	public void SetTimeLeft(float time)
	{
		timed = true;
		timeLeft = time;
	}

	public override void Tick(float deltaTime)
	{
		if (timed)
		{
			timeLeft -= deltaTime;
			if (timeLeft <= 0f)
			{
				timeLeft = 0f;
				Effects.RemoveEffect(this);
			}
		}
	}

	public virtual void ProduceAttack(AttackData attackData)
	{
	}

	public virtual void ReceiveAttack(AttackData attackData)
	{
	}

	/// <summary>
	/// Adds this effect's resistance to resistType onto current: a multiplicative resistance
	/// takes its share of what is left (0.5 on 0.5 gives 0.75), an additive one adds up.
	/// </summary>
	public virtual float GetResistance(string resistType, float current)
	{
		ResistEffect resist = EffectTemplate != null ? EffectTemplate.resist : null;
		if (resist != null && ArrayUtils.Contains(resist.resistTypes, resistType))
		{
			return Combine(resist, current);
		}
		return current;
	}

	public virtual float GetEffectResistance(string effectStackKey, float current)
	{
		ResistEffect resist = EffectTemplate != null ? EffectTemplate.resist : null;
		if (resist != null && ArrayUtils.Contains(resist.effectStackKeys, effectStackKey))
		{
			return Combine(resist, current);
		}
		return current;
	}

	private static float Combine(ResistEffect resist, float current)
	{
		return resist.multiplicative ? current + (1f - current) * resist.modifier : current + resist.modifier;
	}

	public override void OnRemoved()
	{
		if (sleeping)
		{
			sleeping = false;
			Entity.UnpauseForComponent(this);
		}
	}

	public override string ToString()
	{
		return GetType().Name + (EffectTemplate != null ? "(" + EffectTemplate.id + ")" : string.Empty);
	}
}
