/*
 * Switches an entity between its main and alternate forms. ChangeForm sets a timer, notifies
 * listeners and pauses the entity unless the change is for an entrance. It then swaps the effects
 * that the form casts on itself. The timer comes from the form template, or from the troop
 * identity's animation lengths in a peaceful world. Tick counts the timer down and unpauses the
 * entity when it runs out.
 */
using System;
using System.Collections.Generic;

public class EntityFormChange : EntityComponent
{
	/// <summary>
	/// Seconds left of the current form-change pause.
	/// </summary>
	private float formChangeTimer;
	/// <summary>
	/// Effects cast by the last change to the alternate form. They are removed on the next change.
	/// </summary>
	private List<EntityEffect> effects;

	public bool CanChangeForm { get; set; }

	public float FormChangeTimeRemaining
	{
		get
		{
			return this.formChangeTimer;
		}
	}

	public event Action<global::com.torvinex.wolf.config.FormChangeTemplate, bool, bool, bool> ChangedForm;

	public void ChangeForm(global::com.torvinex.wolf.config.FormChangeTemplate template, bool toAltForm, bool forTechnique, bool forEntrance)
	{
		// The auto-property defaults to false, so form changes are ignored until it is set.
		if (!this.CanChangeForm)
		{
			return;
		}
		// In a peaceful world with a troop identity, the hero animation lengths replace the
		// template's pause times.
		if (this.World.Setup.IsPeaceful && base.Entity.TemplateAsTroop != null && base.Entity.TemplateAsTroop.troopUpgradePath != null && base.Entity.TemplateAsTroop.troopUpgradePath.troopIdentity != null)
		{
			if (toAltForm)
			{
				this.formChangeTimer = base.Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.transformToAltHeroAnimationLength;
			}
			else
			{
				this.formChangeTimer = base.Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.transformToMainHeroAnimationLength;
			}
		}
		else if (toAltForm)
		{
			this.formChangeTimer = template.ChangeToAltPauseTime;
		}
		else
		{
			this.formChangeTimer = template.ChangeToMainPauseTime;
		}
		if (this.ChangedForm != null)
		{
			this.ChangedForm(template, toAltForm, forTechnique, forEntrance);
		}
		// Entrance changes still set the timer, but they do not pause the entity here.
		if (this.formChangeTimer > 0f && !forEntrance)
		{
			base.Entity.PauseForComponent(this);
		}
		// Old effects are always removed first. A change back to main therefore leaves none, and
		// repeated changes to the alternate form do not stack effects.
		this.RemoveEffects();
		if (toAltForm)
		{
			this.AddEffects(template);
		}
	}

	private void RemoveEffects()
	{
		if (this.effects != null)
		{
			foreach (EntityEffect current in this.effects)
			{
				base.Entity.Effects.RemoveEffect(current);
			}
		}
		this.effects = null;
	}

	private void AddEffects(global::com.torvinex.wolf.config.FormChangeTemplate template)
	{
		this.effects = new List<EntityEffect>();
		if (template != null && template.effects != null)
		{
			foreach (global::com.torvinex.wolf.config.EffectTemplate currentEffectTemplate in template.effects)
			{
				// SelfCast may return null, and that case is skipped.
				List<EntityEffect> list = base.Entity.EffectsCaster.SelfCast(base.Entity, currentEffectTemplate);
				if (list != null)
				{
					this.effects.AddRange(list);
				}
			}
		}
	}

	public override void Tick(float deltaTime)
	{
		base.Tick(deltaTime);
		// A timer of 0.3 with a deltaTime of 0.2 goes to 0.1 and then to -0.1. It crosses zero
		// only once, so the entity is unpaused once per change.
		if (this.formChangeTimer > 0f)
		{
			this.formChangeTimer -= deltaTime;
			if (this.formChangeTimer <= 0f)
			{
				base.Entity.UnpauseForComponent(this);
			}
		}
	}
}
