/*
 * Keeps the home base view in step with the player: it pushes an edit and selection context to the
 * session, spreads raidable resource amounts over the world when a capped resource or storage cap
 * changes, and lands the troop shuttle at the hangar. Event handlers only set flags or drop the
 * shuttle list, and Tick does the work in that order: context first, then resources, then a fresh
 * shuttle task when the list is null. Promotion to primary world subscribes to the editor, and
 * demotion unsubscribes and withdraws the context.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using com.torvinex.wolf;
using com.torvinex.wolf.config;

public class CanvasDirector : TileWorldComponent
{
    /// <summary>
    /// Set when the view is shown again after a battle; SetupShuttles reads it to choose a
    /// returning flight over a plain landing.
    /// </summary>
    bool returnedFromBattleMap = false;

    /// <summary>
    /// Null means the shuttles must be rebuilt on the next Tick; an empty list means a setup was
    /// already started or no hangar was found, so Tick does not retry until the list is dropped
    /// again.
    /// </summary>
    List<TileEntity> shuttles;
    /// <summary>
    /// Starts true so the first Tick spreads the resources once.
    /// </summary>
    bool resourceInvalidated = true;
	bool needsToUpdateContext = true;
	
	public MyCanvasContext context {get; private set;}

    /// <summary>
    /// The resource subscriptions are made here, not on promotion, and demotion does not remove
    /// them, so they stay live while the world is not primary.
    /// </summary>
    public override void SetWorld(TileWorld world) {
        base.SetWorld(world);
        Owners.UserOwner.ResourceGained += HandleResourceGained;
        Owners.UserOwner.StorageCapChanged += HandleStorageCapChanged;
    }

    public override void InitialEntitiesPopulated()
    {
    }

    public override void OnPromotedToPrimaryWorld()
    {
        if (World.Editor != null) {
			World.Editor.EditModeChanged += UpdateClientContext;
			World.Editor.SelectionsChanged += UpdateClientContext;
		} else {
			Logger.WarnCh("actions", "Failed to find world editor component on world");
		}
		
		// Removing the old shuttles and nulling the list makes the next Tick spawn them again for
		// this world.
		if (shuttles != null) {
			foreach (TileEntity shuttle in shuttles) {
				shuttle.Remove();
			}
			shuttles = null;
		}
		
		needsToUpdateContext = true;
    }

    bool lastVisable = false;
    /// <summary>
    /// Acts only on the change from hidden to shown, and only when the signed-in profile owns this
    /// world, so showing another player's base leaves its shuttles as they are.
    /// </summary>
    public void HandleVisibilityChange(bool visible)
    {
        if (visible 
            && Session.HasProfile
            && Session.Instance.Profile.Clide == World.DefensiveOwner.PlayerInfo.Clide
            && !lastVisable)
        {
            // The flag is read from the session at this moment; dropping the shuttles below lets
            // the next Tick land them again in the matching state.
            returnedFromBattleMap = Session.Instance.CollectReturnFromBattleMap();

            if (shuttles != null)
            {
                foreach (TileEntity shuttle in shuttles)
                {
                    shuttle.Remove();
                }
                shuttles = null;
            }
        }

        lastVisable = visible;
    }
	
	/// <summary>
	/// Lets the edit-mode event, which passes a bool, share the handler with the selection event;
	/// the bool is ignored.
	/// </summary>
	private void UpdateClientContext(bool editmode) {
		UpdateClientContext();
	}
	
	private void UpdateClientContext() {
		// Created lazily and kept until demotion, so the same object is updated and pushed again
		// on every change.
		if (context == null) {
			context = new MyCanvasContext(Config.Root);
		}
		
		if (World.Editor != null) {
			// A selection counts only when exactly one item is selected and it has a building
			// template; several selections clear the selected state.
			var selectable = (World.Editor.Selections != null && World.Editor.Selections.Count == 1 && World.Editor.Selections[0].TemplateAsBuilding != null) ? World.Editor.Selections[0] : null; // only supporting single selection for now
	        if (selectable != null) {
	            context.selected = BooleanOrDontCare.True;
				BuildingSelector buildingSelector = new BuildingSelector(Config.Root);
				// Min and max are both the effective level, so the selector matches only that
				// level, e.g. a level 4 building gives the range 4..4.
				buildingSelector.levelRange = new IntRange(){ min = selectable.Building.EffectiveLevel, max = selectable.Building.EffectiveLevel};
				buildingSelector.underConstruction = selectable.Building.WorkInProgress ? BooleanOrDontCare.True : BooleanOrDontCare.False;
				buildingSelector.upgradePath_id = selectable.TemplateAsBuilding.buildingUpgradePath_id;
				context.buildingSelectedTest = buildingSelector;
	        } else {
	            context.selected = BooleanOrDontCare.False;
				context.buildingSelectedTest = null;
	        }
			
			context.editMode = World.Editor.EditMode;
		}
		
		// Pushed on every update; clearing the flag stops Tick from pushing again until promotion
		// sets it.
		Session.Instance.Context.PushContext(context);
		needsToUpdateContext = false;
	}

    public override void OnDemotedFromPrimaryWorld()
    {
		// The context is withdrawn only if one exists and the session still exists; nulling it
		// makes the next promotion build a new one.
		if (context != null && Session.Exists) {
			if (World.Editor != null) {
				World.Editor.EditModeChanged -= UpdateClientContext;
				World.Editor.SelectionsChanged -= UpdateClientContext;
			}
			Session.Instance.Context.RemoveContext(context);
		}
		context = null;
    }

    private void HandleStorageCapChanged()
    {
        resourceInvalidated = true;
    }

    private void HandleResourceGained(ResourceType type, int change)
    {
        // Only resource types whose template is capped mark the resources for redistribution;
        // gains of other types are ignored.
        if (Config.Shared.resourceTemplates.FirstOrDefault(t => t.type == type && t.capped) != null)
        {
            resourceInvalidated = true;
        }
    }

    public override void Tick(float deltaTme)
    {
        base.Tick(deltaTme);
		
		if (needsToUpdateContext) {
			UpdateClientContext();
		}
		
        // Deferring the pass to Tick means many gains in one frame cause a single redistribution.
        if (resourceInvalidated)
        {
            DistributeResource();
        }

        // give it a tick to make build work queue on first start up
        if (shuttles == null)
        {
            // Assigned before the hangar search so Tick starts at most one setup; with no hangar
            // the list stays empty and no setup is tried again until it is nulled.
            shuttles = new List<TileEntity>();

            // The hangar is the first entity whose building template lists any shuttles.
            TileEntity hangarEntity = World.Entities.Entities.Find(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.providesShuttles != null && e.TemplateAsBuilding.providesShuttles.Length > 0);
            if (hangarEntity != null)
            {
                hangarEntity.Position.StartTask(SetupShuttles(hangarEntity));
            }
        }
    }

    IEnumerator SetupShuttles(TileEntity hangarEntity)
    {
        // A list dropped before the task's first step (the world shown again, or left for another
        // scene) gets a new task from the next Tick; a session gone has no profile to land.
        if (shuttles == null || !Session.HasProfile)
        {
            yield break;
        }
        // Only the first shuttle of the profile is placed, at the hangar's center.
        List<TroopShuttle> troopShuttles = Session.Instance.Profile.Troops.GetShuttles();
        if (troopShuttles.Count > 0)
        {
            TroopShuttle troopShuttle = troopShuttles[0];
            Vector3 landingPosition = hangarEntity.CenterPosition;

            // An existing shuttle entity for the template is reused before a new one is made for
            // the defending owner.
            TileEntity shuttleEntity = World.Entities.FindShuttle(troopShuttle.template);
            if (shuttleEntity == null && troopShuttle.template != null)
            {
                shuttleEntity = World.Entities.CreateShuttle(troopShuttle.template, World.DefensiveOwner);
            }
            if (shuttleEntity != null)
            {
                shuttles.Add(shuttleEntity);
                ShuttleNavigation shuttleNavigation = shuttleEntity.FindComponent<ShuttleNavigation>();
                shuttleNavigation.SetLandingPosition(landingPosition);
                if (returnedFromBattleMap)
                {
                    // A shuttle back from battle flies in under its navigation state instead of
                    // being placed directly on the pad.
                    shuttleNavigation.SetState(ShuttleNavigation.State.ReturningFromBattle);
                    yield return 0.25f;
                }
                else
                {
                    shuttleNavigation.SetState(ShuttleNavigation.State.LandedAtHome);
                    shuttleEntity.Position.SetCenterPosition(landingPosition);
                }

                landingPosition += new Vector3(0, -4f, 0);
            }
        }
    }
	
    private void DistributeResource() {
        // Cleared before the work, so a change that sets it again is handled by a later Tick; with
        // no profile the pass does nothing and the flag stays clear.
        resourceInvalidated = false;
        PlayerProfile profile = World.DefensiveOwner.PlayerInfo.Profile;
        if (profile != null) {
            foreach (ResourceTemplate rt in Config.Shared.resourceTemplates) {
                if ( rt.raidable ) {
                    // Each raidable resource type passes its whole current amount from the owner's
                    // profile to be spread over the world.
                    ResourceDistributionUtils.Distribute( World, rt.type, profile.Resources.Get(rt.type) );
                }
            }
        }
    }
}
