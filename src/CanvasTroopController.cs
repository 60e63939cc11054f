/*
 * Spawns and manages the troops that wander the home base view and relays game events to them. On
 * first population it orders the unlocked troops randomly with outpost-assigned ones first, keeps
 * one per identity up to the device limit, and places each on a free walkable tile; their
 * navigation components in canvasTroops form the shared list every handler walks. Building
 * completion, shuttle launch and landing, and outpost changes are passed to those troops, while a
 * troop upgrade may load asset bundles, spawn a new troop and then trim the list back to the
 * limit. A player level-up starts a conga set piece that Tick advances until it reports done.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;
using com.torvinex.wolf;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class CanvasTroopController : TileWorldComponent
{
	/// <summary>
	/// Only one set piece runs at a time; Tick clears it once its Update returns true.
	/// </summary>
	CanvasSetPiece activeSetPiece;
	
    /// <summary>
    /// Shared by every handler; entries come from the initial spawn, upgrade spawns and
    /// AddTroopDebug, and leave only through ConsiderDespawningExcessTroops.
    /// </summary>
    private readonly List<CanvasTroopNav> canvasTroops = new List<CanvasTroopNav>();

    public override void InitialEntitiesPopulated()
    {
        // Troops are spawned before the handlers are attached, so the event handlers find the list
        // already filled.
        InitTroops();
        if (World != null) {
            var owner = World.DefensiveOwner;
            if (owner != null) {
                owner.OwnedBuildingFinished += HandleBuildingFinished;
                owner.OutpostUpdated += HandleOutpostUpdated;
				}
		}
		if (Session.HasProfile) {
			Session.Instance.Profile.Troops.UpgradeFinished += HandleTroopUpgraded;
			Session.Instance.Profile.Info.LevelChanged += HandlePlayerLevelUp;
		}

    }

    void InitTroops()
    {
        UserProfile userProfile = Session.Instance.Profile;
        if (userProfile != null)
        {
            PlayerTroops playerTroops = userProfile.Troops;
            if (playerTroops != null)
            {
                List<TroopTemplate> troopTemplates = playerTroops.GetTroopsUnlocked();

                // for the troops selected, I want to shuffle the list.
                for (int i = 0; i < 10; ++i)
                {
                    // Scaling the random value by Count gives an index; the range check skips any
                    // value outside the list, which also makes an empty list a no-op.
                    int randIndex = (int)(World.UnSyncedRandom.GetFloat() * troopTemplates.Count);
                    if (randIndex >= 0 && randIndex < troopTemplates.Count)
                    {
                        // Pick one, and put it at the back.
                        TroopTemplate pickedTroop = troopTemplates[randIndex];
                        troopTemplates.Remove(pickedTroop);
                        troopTemplates.Add(pickedTroop);
                    }
                }

                // Pull all assigned troops to the front :)
                for (int i = 0; i < troopTemplates.Count; ++i)
                {
                    TroopTemplate troop = troopTemplates[i];
                    if (playerTroops.IsAssignedToOutpost(troop))
                    {
                        // Moving the item at i to the front shifts the earlier items up by one and
                        // leaves the next item at i+1, so each is checked once; assigned troops
                        // end in reverse order of discovery, e.g. assigned A then B gives B, A,
                        // then the rest.
                        troopTemplates.Remove(troop);
                        troopTemplates.Insert(0, troop);
                    }
                }

                // only one of each troop upgrade level
				HashSet<TroopIdentityTemplate> identitiesSeen = new HashSet<TroopIdentityTemplate>();

                // up to one of each troop type, outposts first
                int spawned = 0;
                foreach (TroopTemplate troop in troopTemplates)
                {
                    // only one troop Of the same identity.
                    if (troop.troopUpgradePath != null && troop.troopUpgradePath.troopIdentity != null)
                    {
                        // A troop with no upgrade path or identity skips this check, so several
                        // such troops can all spawn.
                        if (identitiesSeen.Contains(troop.troopUpgradePath.troopIdentity))
                            continue;
                        identitiesSeen.Add(troop.troopUpgradePath.troopIdentity);
                    }

                    // The device profile caps the count; later templates are still walked but only
                    // fill identitiesSeen.
                    if (spawned < WolfDevice.DeviceProfile.maxCanvasTroops)
                    {
                        // The start point is random within 10 to 40 on each axis; the Vector3
                        // becomes a Vector2, dropping z, and the running spawn count serves as the
                        // entity id.
                        Vector2 pos = GetFreePositionNear(new Vector3(10 + World.UnSyncedRandom.GetFloat() * 30, 10 + World.UnSyncedRandom.GetFloat() * 30));
                        TileEntity entity = World.Factory.Add(troop, World.DefensiveOwner, spawned, pos.x, pos.y, 0);
                        CanvasTroopNav nav = entity.FindComponent<CanvasTroopNav>();
                        if (nav != null)
                        {
                            canvasTroops.Add(nav);
                        }
                        spawned++;
                    }
                }
                // Outposts are set after every troop exists so each gets its assignment at once.
                UpdateOutposts();
            }
        }
    }

    void UpdateOutposts()
    {
        foreach (CanvasTroopNav troop in canvasTroops)
        {
            TroopTemplate troopTemplate = troop.Entity.TemplateAsTroop;
            if (troopTemplate != null && Session.HasProfile && Session.Instance.Profile.Troops != null)
            {
                // The level record is looked up by upgrade path; a troop with a record that is
                // available for an outpost gets its assigned building id, every other troop gets
                // 0.
                TroopLevelTO troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(troopTemplate.troopUpgradePath.id);
                if (troopLevel != null && Session.Instance.Profile.Troops.IsAvailableForOutpost(troopTemplate))
                {
                    troop.SetOutpost(troopLevel.assignedBuildingId);
                }
                else
                {
                    troop.SetOutpost(0);
                }
            }
        }
    }

    void HandleBuildingFinished(EntityBuilding building)
    {
        // Walls are left out, so finishing a wall makes no troop celebrate.
        if (building != null && building.TemplateAsBuilding != null && !EntityConfigUtils.IsWall(building.TemplateAsBuilding))
        {
            int sayOncePerBuilding = 0;
            foreach (CanvasTroopNav nav in canvasTroops)
            {
                // only announce this building a max of 5 times
                if (nav.CelebrateNewBuilding(building))
                {
                    // The count rises only for troops that accept the celebration, so troops that
                    // decline do not use up the limit.
                    ++sayOncePerBuilding;
                    if (sayOncePerBuilding > 5)
                        break;
                }
            }
        }
    }

    public void HandleShuttleLaunch(ShuttleNavigation shuttle)
    {
        foreach (CanvasTroopNav nav in canvasTroops)
            nav.WatchShuttleLaunch(shuttle);
    }

    void HandleOutpostUpdated(TroopAssignableBuilding building)
    {
        UpdateOutposts();
    }

    public void HandleShuttleArriveStart(ShuttleNavigation shuttleNavigation)
	{
        if (!Session.HasProfile || Session.Instance.Profile.Troops == null)
            return;

        List<TroopShuttle> shuttles = Session.Instance.Profile.Troops.GetShuttles();
        foreach (TroopShuttle shuttle in shuttles)
        {
            // A profile shuttle matches the arriving one when its index equals the index on the
            // entity's shuttle template.
            if (
                shuttle != null
                && shuttleNavigation != null
                && shuttleNavigation.Entity != null
                && shuttleNavigation.Entity.ShuttleTemplate != null
                && shuttle.GetIndex() == shuttleNavigation.Entity.ShuttleTemplate.index)
            {
                List<TroopTemplate> shuttleTroops = shuttle.GetTroops();
                foreach (TroopTemplate shuttleTroop in shuttleTroops)
                {
                    foreach (CanvasTroopNav canvasTroop in canvasTroops)
                    {
                        // Troops are matched by upgrade path, so a canvas troop of any level on
                        // that path hides when the path rides in the shuttle.
                        if (shuttleTroop != null
                            && canvasTroop != null
                            && canvasTroop.Entity != null
                            && canvasTroop.Entity.TemplateAsTroop != null
                            && shuttleTroop.troopUpgradePath == canvasTroop.Entity.TemplateAsTroop.troopUpgradePath)
                        {
                            canvasTroop.DisappearForShuttleEntrance(shuttleNavigation);
                        }
                    }
                }
            }
        }
    }

    public void HandleShuttleArriveLand(ShuttleNavigation shuttleNavigation)
	{
        // Every troop is told to reappear, not only those hidden by HandleShuttleArriveStart.
        foreach (CanvasTroopNav canvasTroop in canvasTroops)
        {
            canvasTroop.ReappearForShuttleEntrance(shuttleNavigation);
		}
        // The back-from-battle trigger fires once per landing.
        World.Triggers.TriggerBackFromBattleEvent(Session.Instance.Profile.Records.LastBattleWonInCurrentSession); 
	}

    void HandleTroopUpgraded(int index, TroopLevelTO upgradedTroop)
    {
        // The upgrade runs as a task tied to the castle entity, because spawning a new troop has
        // to wait for asset bundles to load.
        World.TaskRunner.Start(World.Entities.FindCastle(), HandleTroopUpgradedTask(index, upgradedTroop));
    }

    IEnumerator HandleTroopUpgradedTask(int index, TroopLevelTO upgradedTroop)
    {
        CanvasTroopNav canvasTroopNav = null;
        TroopTemplate troopTemplate = Config.Shared.GetTroopById(upgradedTroop.troopId);
        if (troopTemplate != null)
        {
			// Holds identities of troops passed before a match; a match ends the loop, so this set
			// only matters when no troop on the same path is showing.
			HashSet<TroopIdentityTemplate> identitiesSeen = new HashSet<TroopIdentityTemplate>();
			
            // find the current troop to celebrate.
            foreach (CanvasTroopNav canvasTroopNavInLoop in canvasTroops)
            {
                if (canvasTroopNavInLoop.Entity.TemplateAsTroop.troopUpgradePath == troopTemplate.troopUpgradePath)
                {
                    canvasTroopNav = canvasTroopNavInLoop;
                    break;
                }
                if (canvasTroopNavInLoop.Entity.TemplateAsTroop.troopUpgradePath != null)
                {
                    TroopIdentityTemplate identity = canvasTroopNavInLoop.Entity.TemplateAsTroop.troopUpgradePath.troopIdentity;
                    if (identity != null) {
                        identitiesSeen.Add(identity);
                    }
                }
            }
			
			// For example, if a troop of some identity is showing and a troop on a different
			// upgrade path of that same identity is upgraded, nothing is spawned or celebrated.
			if (canvasTroopNav == null && troopTemplate.troopUpgradePath != null && troopTemplate.troopUpgradePath.troopIdentity != null && identitiesSeen.Contains(troopTemplate.troopUpgradePath.troopIdentity)) {
				// already have a different level canvas troop of this identity showing. no need to do anything.
			} else {
				if (canvasTroopNav == null)
				{
					List<string> bundles = new List<string>();
					TroopUtils.GetCanvasAssetBundles(troopTemplate, TroopUtils.GetTroopFaction(troopTemplate), bundles);
		
					// Get the prefab first, before spawning anything.
					bool assetsLoaded = false;
					// The bundle list is de-duplicated before loading; the callback sets
					// assetsLoaded, and the loop below keeps yielding until it does.
					Session.Instance.StartCoroutineAndGetCallback(ResourceLoader.Instance.LoadBundlesAsync(bundles.Distinct().ToArray()), () => { assetsLoaded = true; });
					while (!assetsLoaded)
					{
						yield return 0.25f;
					}
					
					// have to spawn it in.
					Vector2f newTroopPlace = Config.Shared.uiConfig.canvasHudConfig.spaceshipButton;
					newTroopPlace.x = 0;
					TileEntity newTroop = World.Factory.Add(troopTemplate, World.DefensiveOwner, World.Factory.GenerateWeakId(), newTroopPlace.x, newTroopPlace.y, 0);
					newTroop.Position.FacePosition(new Vector3(20, 20, 0));
					canvasTroopNav = newTroop.FindComponent<CanvasTroopNav>();
					if (canvasTroopNav != null)
					{
						canvasTroops.Add(canvasTroopNav);
					}
				}
				if (canvasTroopNav != null)
				{
					canvasTroopNav.CelebrateLevelUp();
				}
	
				// Runs after spawning and celebrating and spares the celebrated troop, which is
				// null when none could be found or made.
				ConsiderDespawningExcessTroops(canvasTroopNav);
			}
        }
    }

    private void ConsiderDespawningExcessTroops(CanvasTroopNav exception)
	{
		// Candidates exclude the exception and outpost-assigned troops and are removed from the
		// front of the list, e.g. a limit of 8 with 10 troops removes the first two eligible; when
		// too few are eligible the list stays above the limit.
		if (canvasTroops.Count > WolfDevice.DeviceProfile.maxCanvasTroops) {
			List<CanvasTroopNav> stuffToDespawn = new List<CanvasTroopNav>();
			foreach (CanvasTroopNav canvasTroop in canvasTroops) {
				if (canvasTroop != exception && !Session.Instance.Profile.Troops.IsAssignedToOutpost(canvasTroop.TemplateAsTroop)) {
					stuffToDespawn.Add(canvasTroop);
				}
			}

			// despawn starting at beginning
			while (stuffToDespawn.Count > 0 && canvasTroops.Count > WolfDevice.DeviceProfile.maxCanvasTroops) {
				CanvasTroopNav despawned = stuffToDespawn[0];
				canvasTroops.Remove(despawned);
				stuffToDespawn.Remove(despawned);
				despawned.Entity.Remove();
			}
		}
	}
	
	
	public override void Tick(float deltaTime)
	{
		base.Tick(deltaTime);
		// Update returning true marks the set piece finished; End runs once before it is dropped.
		if (activeSetPiece != null && activeSetPiece.Update(deltaTime)) {
			activeSetPiece.End();
			activeSetPiece = null;
		}
	}
	
	private void StartConga()
    {
		if (GameFeatures.Instance.CanvasTroops_CongaEnabled)
		{
			// A conga starts only when the feature is on and no set piece is active, so level-ups
			// during one are ignored.
			if (activeSetPiece == null) {
				CongaSetPiece conga = new CongaSetPiece();
				conga.StartConga(canvasTroops, 100, World);
				activeSetPiece = conga;
			}
		}
    }
	
	void HandlePlayerLevelUp()
	{
		StartConga();
	}
	
	/// <summary>
	/// Searches squares of growing size around desiredPos: stage k checks every tile from -k to +k
	/// on each axis, rechecking inner tiles, e.g. (10,10) at stage 1 checks (9,9) through (11,11).
	/// A tile qualifies inside a 2-tile margin when it has no wall, building or obstacle, or only a
	/// building walkable on the canvas. With none found after max(Width, Height) * 2 stages, the
	/// last in-bounds candidate is returned, or desiredPos if none was in bounds.
	/// </summary>
	private Vector2 GetFreePositionNear (Vector2 desiredPos)
	{
		int offsetStage = 0;
		Vector2 candidate = desiredPos;
		float maxStage = Mathf.Max(World.Setup.Width, World.Setup.Height) * 2;
		for ( ; offsetStage < maxStage; offsetStage++ ) {
			for ( int xOffset = -offsetStage; xOffset <= offsetStage; xOffset++ ) {
				for ( int yOffset = -offsetStage; yOffset <= offsetStage; yOffset++ ) {
					float candidateX = desiredPos.x + xOffset;
					float candidateY = desiredPos.y + yOffset;
					if (candidateX >= 2 && candidateY >= 2 && candidateX <= World.Setup.Width-2 && candidateY <= World.Setup.Height-2) { // seems out of bounds is maybe 2 spaces ( 7,8 are OOB candidates )
						candidate.x = candidateX;
						candidate.y = candidateY;
						TileContainer tile = World.Tiles.Get(candidate.x, candidate.y);
						if (tile != null) {
							TileEntity obstacle = tile.GetWallOrBuildingOrObstacle();
							if (obstacle == null || ((obstacle.TemplateAsBuilding != null) && obstacle.TemplateAsBuilding.walkableOnCanvas)) {
								return candidate;
							}
						}
					}
				}
			}
		}
		return candidate;
	}

    public void AddTroopDebug(TileEntity troop)
    {
        // Lets a troop spawned elsewhere join the handlers and the limit checks; the list has no
        // duplicate check, so adding a troop twice lists it twice.
        CanvasTroopNav nav = troop.FindComponent<CanvasTroopNav>();
        if (nav != null)
        {
            canvasTroops.Add(nav);
        }
    }
}

/// <summary>
/// Base for set pieces run by CanvasTroopController, whose Tick calls Update each frame and End
/// once Update returns true; by default Start returns false and Update never reports completion.
/// </summary>
public class CanvasSetPiece {
	
	public virtual bool Start(List<CanvasTroopNav> troops) {
		return false;
	}
	
	public virtual void End() {
	}
	
	public virtual bool Update (float timeDelta) {
		return false; // return true to mark yourself as 'completed'
	}
}
