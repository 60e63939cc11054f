/*
 * Runs a troop's technique by swapping navigation components on its entity. StartTechnique checks
 * the template, that no technique is running and that the world allows one, then keeps the current
 * navigation, adds a technique navigation made for the template's kind and tells the world. Tick
 * polls that navigation each frame; once it reports complete, EndTechnique adds the kept
 * navigation back and resets it. When the template names a form change, the form is entered at the
 * start and left at the end.
 */
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A troop's technique: it costs mana, and while it plays a technique navigation of its kind
/// steers the troop; when that completes, the troop's own navigation comes back.
/// </summary>
public class EntityTechnique : EntityComponent
{
	/// <summary>
	/// Non-null exactly while a technique runs; TechniqueIsInProgress reads it.
	/// </summary>
	private TechniqueNavigation techniqueNavigation;
	/// <summary>
	/// The navigation the troop had before the technique, added back by EndTechnique.
	/// </summary>
	private EntityNavigation previousNavigation;

	/// <summary>
	/// The technique level the troop was deployed with.
	/// </summary>
	public int TechniqueLevel;

	public TechniqueTemplate GetTechniqueTemplate()
	{
		// Null when the entity has no troop template or the troop has no technique, so callers get
		// false and a mana cost of 0.
		return TemplateAsTroop != null ? EntityConfigUtils.GetTechnique(TemplateAsTroop) : null;
	}

	public bool HasTechnique()
	{
		return GetTechniqueTemplate() != null;
	}

	public int GetManaCost()
	{
		TechniqueTemplate technique = GetTechniqueTemplate();
		return technique != null ? technique.manaCost : 0;
	}

	/// <summary>
	/// Healing techniques go to allies.
	/// </summary>
	public bool CanTargetAllies()
	{
		return GetTechniqueTemplate() is TechniqueHealer;
	}

	public bool TechniqueIsInProgress()
	{
		return techniqueNavigation != null;
	}

	public void StartTechnique(float x, float y)
	{
		TechniqueTemplate technique = GetTechniqueTemplate();
		// Returns without effect when there is no technique, one is already running, or the world
		// forbids deployment now.
		if (technique == null || techniqueNavigation != null || !World.MayDeployTechnique())
		{
			return;
		}
		TechniqueNavigation nav = CreateNavigation(technique);
		// Template kinds that CreateNavigation does not know start nothing.
		if (nav == null)
		{
			return;
		}
		// Kept before the new component is added, so the troop's own navigation is the one
		// restored.
		previousNavigation = Navigation;
		techniqueNavigation = nav;
		Entity.AddComponent(nav);
		nav.StartTechnique(new Vector2(x, y), technique);
		World.EntityStartedTechnique(Entity);
		if (technique.changeForm != null && Entity.FormChange != null)
		{
			Entity.FormChange.ChangeForm(technique.changeForm, true, true, false);
		}
	}

	private static TechniqueNavigation CreateNavigation(TechniqueTemplate technique)
	{
		// Each template kind has its own navigation; any other kind gives null.
		if (technique is TechniqueWarrior) return new EntityWarriorNavigation();
		if (technique is TechniqueGunner) return new EntityGunnerNavigation();
		if (technique is TechniqueHealer) return new EntityHealerNavigation();
		if (technique is TechniqueAir) return new EntityFighterJetNavigation();
		return null;
	}

	public override void Tick(float deltaTime)
	{
		if (techniqueNavigation != null && techniqueNavigation.IsComplete())
		{
			EndTechnique();
		}
	}

	private void EndTechnique()
	{
		TechniqueNavigation nav = techniqueNavigation;
		// Cleared before nav.EndTechnique runs, so TechniqueIsInProgress is already false during
		// the end calls.
		techniqueNavigation = null;
		nav.EndTechnique();
		if (previousNavigation != null)
		{
			Entity.AddComponent(previousNavigation);
			previousNavigation.ResetNavigation();
		}
		TechniqueTemplate technique = GetTechniqueTemplate();
		if (technique != null && technique.changeForm != null && Entity.FormChange != null)
		{
			// The same changeForm as at the start, with the second argument false rather than
			// true.
			Entity.FormChange.ChangeForm(technique.changeForm, false, true, false);
		}
		World.EntityEndedTechnique(Entity);
	}
}
