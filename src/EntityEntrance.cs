/*
 * Runs a troop's entrance. StartEntrance only records a target point, and the next Tick swaps in
 * an EntranceNavigation component. That step saves the previous navigation, changes to the
 * entrance form and turns off auto-casting. When the entrance navigation completes, Tick restores
 * the saved navigation and points it at any entity the entrance returns. It then reverts the form,
 * restores auto-cast and queues the troop's after-entrance ability.
 */
using UnityEngine;

public class EntityEntrance : EntityComponent
{
	private EntityNavigation prevNavigation;
	private EntranceNavigation entranceNavigation;
	private bool couldAutoCast;
	private Vector2? queuedStartEntrance;

	public void StartEntrance(float x, float y)
	{
		// There is no pause here. The entrance starts on the next Tick, and a second call before
		// then overwrites the point.
		this.queuedStartEntrance = new Vector2?(new Vector2(x, y));
	}

	public void DoStartEntrance()
	{
		// If the troop has no entrance, nothing starts and the queued position is dropped.
		if (base.Entity.TemplateAsTroop != null && TroopUtils.GetEntrance(base.Entity.TemplateAsTroop) != null)
		{
			this.entranceNavigation = new EntranceNavigation();
			this.prevNavigation = base.Entity.Navigation;
			base.Entity.AddComponent(this.entranceNavigation);
			this.entranceNavigation.StartEntrance(this.queuedStartEntrance.Value, TroopUtils.GetEntrance(base.Entity.TemplateAsTroop));
			this.ChangeForm(true);
			this.couldAutoCast = base.Entity.Abilities.CanAutoCast;
			base.Entity.Abilities.CanAutoCast = false;
		}
		this.queuedStartEntrance = null;
	}

	private void ChangeForm(bool toAlt)
	{
		global::com.torvinex.wolf.config.EntranceTemplate entrance = TroopUtils.GetEntrance(base.Entity.TemplateAsTroop);
		if (entrance != null && entrance.changeForm != null && base.Entity.FormChange != null)
		{
			// The final true marks the change as an entrance, so EntityFormChange does not pause
			// the entity.
			base.Entity.FormChange.ChangeForm(entrance.changeForm, toAlt, false, true);
		}
	}

	public override void Tick(float deltaTime)
	{
		if (this.queuedStartEntrance != null)
		{
			this.DoStartEntrance();
		}
		// This check runs after the start, so an entrance that is complete at once ends in the
		// same tick.
		if (this.entranceNavigation != null && this.entranceNavigation.IsComplete())
		{
			this.EndEntrance();
		}
	}

	private void EndEntrance()
	{
		if (this.prevNavigation != null)
		{
			base.Entity.AddComponent(this.prevNavigation);
			this.prevNavigation.ResetNavigation();
		}
		if (this.entranceNavigation != null)
		{
			// Any entity returned by the entrance becomes the target of the restored navigation.
			TileEntity tileEntity = this.entranceNavigation.EndEntrance();
			if (tileEntity != null && this.prevNavigation != null)
			{
				this.prevNavigation.SetTargetEntity(tileEntity, false, false);
			}
		}
		this.entranceNavigation = null;
		this.ChangeForm(false);
		base.Entity.Abilities.CanAutoCast = this.couldAutoCast;
		base.Entity.Abilities.ResetState();
		// Queued last, after navigation, form and abilities have been restored.
		base.Entity.Abilities.QueueInstantAbility(base.Entity.TemplateAsTroop.abilityAfterEntrance);
	}

	/// <summary>
	/// True from StartEntrance until EndEntrance clears the entrance navigation.
	/// </summary>
	public bool IsEnterring()
	{
		return this.queuedStartEntrance != null || this.entranceNavigation != null;
	}
}
