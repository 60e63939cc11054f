/*
 * Puts a troop into a vehicle form for a journey. A start request pauses the entity and sets a
 * random 0.5 to 1.5 second delay. When the delay runs out, Tick swaps in a CanvasChangedFormNav
 * component, saves the previous navigation, turns off auto-casting and changes to the alternate
 * form. When that navigation reports complete, Tick pauses the entity again, reverts the form and
 * waits a second random delay. It then restores the saved navigation and the saved auto-cast
 * setting. Dispatch journeys skip the start delay.
 */
using System;
using UnityEngine;

public class EntityCanvasChangeForm : EntityComponent
{
	/// <summary>
	/// Seconds left before a queued start or end runs. Both phases share this field, which works
	/// because Tick handles at most one pending phase per call.
	/// </summary>
	private float countDown;
	private EntityNavigation prevNavigation;
	private CanvasChangedFormNav vehicleNavigation;
	private bool couldAutoCast;
	/// <summary>
	/// Non-null means a start is waiting for countDown. Tick checks this before the end flag.
	/// </summary>
	private QueuedJourney queuedStartJourney;
	private bool queuedEndJourney;

	/// <summary>
	/// Pausing here keeps the entity still until Tick counts the delay down and unpauses it.
	/// Calling again before the delay runs out replaces the queued journey and restarts the delay.
	/// </summary>
	public void StartJourney(float x, float y)
	{
		base.Entity.PauseForComponent(this);
		this.countDown = this.World.Random.Range(0.5f, 1.5f);
		this.queuedStartJourney = new QueuedJourney(x, y, false);
	}

	public void StartAimlessJourney()
	{
		base.Entity.PauseForComponent(this);
		this.countDown = this.World.Random.Range(0.5f, 1.5f);
		// Zero coordinates are passed with the aimless flag set, so no destination is supplied.
		this.queuedStartJourney = new QueuedJourney(0f, 0f, true);
	}

	/// <summary>
	/// When a vehicle navigation already exists, the new journey is rerouted onto it instead of
	/// building a second component. Auto-cast is only captured when no journey is active, so a
	/// reroute does not overwrite the saved value with the false set by the first start.
	/// </summary>
	public void DoStartJourney()
	{
		if (this.vehicleNavigation == null)
		{
			this.couldAutoCast = base.Entity.Abilities.CanAutoCast;
		}
		base.Entity.Abilities.CanAutoCast = false;
		if (this.vehicleNavigation != null)
		{
			this.vehicleNavigation.RerouteJourney(this.queuedStartJourney);
			this.queuedStartJourney = null;
		}
		else if (base.Entity.TemplateAsTroop != null && EntityConfigUtils.GetCanvasVehicleBehaviour(base.Entity.TemplateAsTroop) != null)
		{
			// The current navigation is saved before the new component is added, so EndJourney can
			// add it back.
			this.vehicleNavigation = new CanvasChangedFormNav();
			this.prevNavigation = base.Entity.Navigation;
			base.Entity.AddComponent(this.vehicleNavigation);
			this.vehicleNavigation.StartJourney(this.queuedStartJourney, EntityConfigUtils.GetCanvasVehicleBehaviour(base.Entity.TemplateAsTroop));
			this.ChangeForm(true);
			this.queuedStartJourney = null;
		}
	}

	/// <summary>
	/// Does nothing unless the vehicle behaviour, its changeForm and the entity's FormChange
	/// component all exist. The last two arguments are false, so EntityFormChange treats this as
	/// neither a technique nor an entrance, and its pause applies.
	/// </summary>
	private void ChangeForm(bool toAlt)
	{
		if (EntityConfigUtils.GetCanvasVehicleBehaviour(base.Entity.TemplateAsTroop) != null && EntityConfigUtils.GetCanvasVehicleBehaviour(base.Entity.TemplateAsTroop).changeForm != null && base.Entity.FormChange != null)
		{
			base.Entity.FormChange.ChangeForm(EntityConfigUtils.GetCanvasVehicleBehaviour(base.Entity.TemplateAsTroop).changeForm, toAlt, false, false);
		}
	}

	public override void Tick(float deltaTime)
	{
		if (this.queuedStartJourney != null)
		{
			// With countDown at 0.7 and deltaTime at 0.5, the first tick leaves 0.2 and the second
			// leaves -0.3, so the journey starts on the second tick.
			this.countDown -= deltaTime;
			if (this.countDown < 0f)
			{
				base.Entity.UnpauseForComponent(this);
				this.DoStartJourney();
			}
		}
		else if (this.queuedEndJourney)
		{
			this.countDown -= deltaTime;
			if (this.countDown < 0f)
			{
				this.queuedEndJourney = false;
				base.Entity.UnpauseForComponent(this);
				this.EndJourney();
			}
		}
		else if (this.vehicleNavigation != null && this.vehicleNavigation.IsComplete())
		{
			// The form reverts at once, but the navigation is only restored after the end delay,
			// with the entity paused meanwhile.
			this.vehicleNavigation.QueuedEndJourney();
			base.Entity.PauseForComponent(this);
			this.ChangeForm(false);
			// countDown is reset here to a new random end delay.
			this.countDown = this.World.Random.Range(0.5f, 1.5f);
			this.queuedEndJourney = true;
		}
	}

	/// <summary>
	/// Adds the saved navigation back and resets it, ends the vehicle navigation, then restores the
	/// auto-cast value saved at start before resetting ability state.
	/// </summary>
	private void EndJourney()
	{
		if (this.prevNavigation != null)
		{
			base.Entity.AddComponent(this.prevNavigation);
			this.prevNavigation.ResetNavigation();
		}
		if (this.vehicleNavigation != null)
		{
			this.vehicleNavigation.EndJourney();
		}
		this.vehicleNavigation = null;
		base.Entity.Abilities.CanAutoCast = this.couldAutoCast;
		base.Entity.Abilities.ResetState();
	}

	/// <summary>
	/// True from queuing until EndJourney clears vehicleNavigation, including the end delay.
	/// </summary>
	public bool IsInProgress()
	{
		return this.queuedStartJourney != null || this.vehicleNavigation != null;
	}

	/// <summary>
	/// Starts at once, with no pause or delay, and does nothing when the troop has no vehicle
	/// behaviour. It saves the auto-cast setting so EndJourney can restore it, but unlike
	/// DoStartJourney it leaves that setting unchanged. Completion is then handled by Tick in the
	/// same way as other journeys.
	/// </summary>
	public void StartDispatchJourney(System.Collections.Generic.List<Vector3> dispatchPath)
	{
		if (base.Entity.TemplateAsTroop != null)
		{
			global::com.torvinex.wolf.config.CanvasVehicleFormTemplate canvasVehicleBehaviour = EntityConfigUtils.GetCanvasVehicleBehaviour(base.Entity.TemplateAsTroop);
			if (canvasVehicleBehaviour != null)
			{
				this.vehicleNavigation = new CanvasChangedFormNav();
				this.prevNavigation = base.Entity.Navigation;
				this.couldAutoCast = base.Entity.Abilities.CanAutoCast;
				base.Entity.AddComponent(this.vehicleNavigation);
				this.vehicleNavigation.StartDispatchJourney(canvasVehicleBehaviour, dispatchPath);
				this.ChangeForm(true);
			}
		}
	}
}
