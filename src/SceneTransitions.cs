/*
 * Drives scene travel with coroutines between the tile world, map views, the team screen and some
 * dialogs. The world and map routes call PrepForTravel, which cancels any running travel task on
 * this component, sets Travelling, disables touch and advances the shared flight plan. The started
 * task then departs the current view, covers the screen with a Transition lock, swaps or loads
 * content, releases the lock and plays the arrival. FinishUpTravel then clears Travelling and
 * re-enables touch. The flight plan goes to each view's departure and arrival coroutines, and it
 * also decides whether unused assets may be unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.asset;
using com.torvinex.debug;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using UnityEngine;
using comms;
using com.torvinex.profiler;

// Main authority for switching scenes (which can mean loading a complete application scene, or loading a view).
public class SceneTransitions : MonoBehaviour
{
    public bool Travelling { get; private set; }
    /// <summary>
    /// Can stay true after FinishUpTravel while a transition screen is still fading.
    /// </summary>
    public bool TravellingOrTransitioning { get { return Travelling || Transition.Transitioning; } }

    /// <summary>
    /// Static, so all instances share it. It becomes true only when a LoadWorldTask runs to its
    /// end. While it is false, world loads use the Bold transition and drive the progress bar.
    /// </summary>
    static private bool worldLoadedThisSessionYet;

    /// <summary>
    /// PrepForTravel advances this plan before each world or map trip, and views read it during
    /// departure and arrival.
    /// </summary>
    private SceneFlightPlan flightPlan = new SceneFlightPlan();

    /// <summary>
    /// allowInactive lets a deactivated home world view still count. An open map always makes the
    /// result false.
    /// </summary>
    public bool AtHomeLand(bool allowInactive = false)
    {
        return WorldView.Current
            && (WorldView.Current.gameObject.activeInHierarchy || allowInactive)
            && WorldView.Current.World == Session.Instance.Profile.World
            && !HasMap();
    }

    /// <summary>
    /// A battle is an active world view whose setup is not peaceful, with no map open.
    /// </summary>
    public bool AtBattle()
    {
        return WorldView.Current
            && WorldView.Current.gameObject.activeInHierarchy
            && WorldView.Current.World != null
            && !WorldView.Current.World.Setup.IsPeaceful
            && !HasMap();
    }

    public bool HasMap()
    {
        return MapView.CurrentMap != null;
    }

    public UnityEngine.Coroutine GoToHomeOrLastAttack()
    {
        // A pending auto-replayable defence takes priority. The ?? falls back to the home world
        // only when no replay coroutine was started.
        return PlayAttackedReplayIfExists() ?? GoToHomeWorld();
    }

    private UnityEngine.Coroutine PlayAttackedReplayIfExists()
    {
        if (Session.HasProfile)
        {
            var lastAttack = UserProfile.Current.Records.TryGetAutoReplayableDefence();
            if (lastAttack != null)
            {
                return ReplayAttackCommand.StartUserBeingAttacked(lastAttack);
            }
        }
        return null;
    }

    public UnityEngine.Coroutine GoToHomeWorld(System.Action onFinished = null)
    {
        var profile = Session.Instance.InitUserProfile();
        // When the home world view is still loaded under an open map, it is reused by destroying
        // the map instead of reloading the world. onFinished is used only by the full load path.
        if (WorldView.Current && WorldView.Current.World == profile.World && HasMap())
        {
            // We're going home while we already have a World view loaded and set to player's home world:
            PrepForTravel(SceneType.TileWorld).World = WorldView.Current.World;
            return StartCoroutine(RestoreWorldFromMapTask());
        }

        return GoToWorld(profile.World, onFinished);
    }

    public UnityEngine.Coroutine GoToWorldSetup(WorldSetup worldSetup, System.Action onFinished = null, Transition.Lock transition = null)
    {
        // Every call builds a new TileWorld from the setup.
        var world = new TileWorld(worldSetup);
        return GoToWorld(world, onFinished, transition);
    }

    public UnityEngine.Coroutine GoToWorld(TileWorld world, System.Action onFinished = null, Transition.Lock transition = null)
    {
        // Records the target setup for crash detection before any travel state changes.
        AppCrashDetection.MarkAppScreen(world.Setup.ToString());
        PrepForTravel(SceneType.TileWorld).World = world;
        return StartCoroutine(LoadWorldTask(world, onFinished, transition));
    }

    IEnumerator LoadWorldTask(TileWorld world, System.Action onFinished = null, Transition.Lock transition = null)
    {
        // Remembers the previous primary world so it can be put back once the action wait below is
        // over.
        var prevWorld = TileWorld.Primary;

        // Anti-hijacking guard, during the entire world loading call:
        world.Paused = true;
        TileWorld.Primary = world;

        // Prepare a situation where no actions can run (though the ones currently running are left to finish):
        var context = new PreWorldLoadContext { worldType = world.Setup.GetWorldType() };
        Logger.InfoCh("actions", "Loading world. Pushing context ", context);
        // The context stays pushed for the whole wait loop and is removed after it, whatever the
        // loop's outcome.
        Session.Instance.Context.PushContext(context);

        var waitedForRunningAction = false;

        // Reevaluate the context; if an action sequence starts running, let it finish before continuing (bounded attempts):
        var flightTo = flightPlan.To;
        // Each attempt reevaluates the context once. After 100 waited sequences, loading continues
        // even if more would start.
        const int maxAttempts = 100;
        for (int attempt = 0; attempt < maxAttempts; attempt++)
        {
            // Touch is enabled while the context is reevaluated and disabled again after each
            // waited sequence, or at once when no sequence runs.
            RootUI.Instance.TouchControlsEnabled = true;
            var runningSequence = Session.Instance.Context.ReevaluateContext();
            if (runningSequence == null)
            {
                RootUI.Instance.TouchControlsEnabled = false;
                break;
            }
            Logger.InfoCh("actions", "Waiting for action sequence", attempt, "of", maxAttempts, "to finish");
            while (!runningSequence.Ended)
            {
                yield return null;
            }
            RootUI.Instance.TouchControlsEnabled = false;
            Logger.InfoCh("actions", "Action sequence finished, continuing to load world");
            waitedForRunningAction = true;
        }
        Session.Instance.Context.RemoveContext(context);

        if (waitedForRunningAction)
        {
            // SwitchDestination always creates a new SceneData, so a reference mismatch means a
            // waited action began another trip. This load then stops before touching views or the
            // transition.
            if (flightTo != flightPlan.To)
            {
                Logger.InfoCh("actions", "Load world " + world.Setup + " ran action to load " + flightPlan.To.Type + ". Cancelling previous " + flightTo.Type);
                yield break;
            }
            else
            {
                Logger.InfoCh("actions", "Load world " + world.Setup + " but some action is running on Preload.");
            }
        }

        // Primary stays on the previous world through departure and fade-in, and is switched to
        // the new world just before the Blank level loads.
        if (prevWorld != null)
        {
            // Ensure we restore to the world that was prevailing when we started loading this one.
            TileWorld.Primary = prevWorld;
        }

        RootUI.Instance.CloseAllDialogs();

        if (WorldView.Current)
        {
            // The shuttle departs for every destination except a campaign world in which the user
            // is the defender.
            WorldView.Current.ShuttleShouldDepart = true;
            if (world.Setup is CampaignWorldSetup)
            {
                var campaignSetup = world.Setup as CampaignWorldSetup;
                if (campaignSetup.Campaign != null && campaignSetup.Campaign.userIsDefender)
                {
                    WorldView.Current.ShuttleShouldDepart = false;
                }
            }
        }
        if (MapView.CurrentMap || WorldView.Current)
        {
            // Departure animations play before the transition covers the screen.
            yield return StartCoroutine(DepartFromCurrentScene());
        }

        if (transition == null)
        {
            // A caller-supplied lock is used as is. Otherwise the first world load of the session
            // gets the Bold transition and later loads get the Default one.
            transition = Transition.Show(worldLoadedThisSessionYet ? TransitionType.Default : TransitionType.Bold);
        }

        // Waits one frame before polling the fade state, then waits until fade-in ends, so loading
        // happens behind a covered screen.
        yield return null;

        while (Transition.State == TranstionState.FadingIn)
        {
            yield return null;
        }

        var analyticname = "world-" + world.Setup.GetType();
        LoadTimeProfiler.StartAnalyticRecord(analyticname);

        // "Offload" the prevailing WorldView while we show nothing else on top of it:
        TileWorld.Primary = world;
        // Loading the empty Blank level replaces the current scene. One frame is allowed for that
        // before unused assets may be unloaded.
        Application.LoadLevel("Blank");
        yield return null;

        yield return StartCoroutine(UnloadUnusedAssetsIfRequired());

        // Load configuration and any scene-specific settings:
        yield return StartCoroutine(world.WorldSession.OnBeforeWorldViewLoaded());
        world.Paused = false; // Allow interaction since the world is fully configured

        // Clears the current world view reference before bundles are preloaded for the new one.
        WorldView.ClearCurrent();

        // Do any kind of pre-loading:
        yield return StartCoroutine(WorldView.PreLoadBundlesTask(world, (overallProgress, sectionProgress, bundleName) =>
        {
            // Only a section still in progress, strictly between 0 and 1, updates the text. For
            // example, troop_archer.assetbundle gives the key bundle-troop_archer-name with the
            // fallback name Archer.
            if(sectionProgress > 0 && sectionProgress < 1)
            {
                var bn = bundleName.Replace(".assetbundle", string.Empty);
                var bundleNameSimple = bn.Replace("troop_", string.Empty);
                bundleNameSimple = bundleNameSimple.Substring(0, 1).ToUpper() + bundleNameSimple.Substring(1).ToLower();
                Transition.SetText(
                    Lang.Tran("loading-bundle", new Dictionary<string, string>
                    {
                        {"BundleName", Lang.Tran("bundle-" + bn + "-name", bundleNameSimple)},
                        {"Progress", sectionProgress.Percent("###")}
                    }, "Downloading [BundleName] [Progress]")
                );
            }
            // On the first load, overall preload progress fills the first 75% of the bar, so 0.5
            // shows as 0.375. The fixed steps 0.8 and 0.9 follow.
            if (!worldLoadedThisSessionYet)
            {
                Transition.SetProgress(overallProgress * 0.75f);
            }
        }));

        Transition.SetText(world.Setup.GetLoadingString());
        if (!worldLoadedThisSessionYet)
        {
            Transition.SetProgress(0.8f);
        }

        // Load
        WorldView.LoadWorldView();

        // Readiness is polled once per frame after LoadWorldView has been called.
        while (!WorldView.IsReady())
        {
            yield return null;
        }

        if (!worldLoadedThisSessionYet)
        {
            Transition.SetProgress(0.9f);
        }

        LoadTimeProfiler.EndAnalyticRecord(analyticname);

        // Configure any scene-specific settings:
        yield return StartCoroutine(world.WorldSession.OnAfterWorldViewLoaded(WorldView.Current));

        // The lock is released after the scene settings are applied but before the arrival
        // coroutine, so the arrival plays on screen.
        transition.Release();

        yield return StartCoroutine(WorldView.Current.OnViewArrival(flightPlan));

        // onFinished runs one frame after touch has been re-enabled.
        FinishUpTravel();

        yield return null;

        if(onFinished != null)
        {
            onFinished();
        }

        // Set only when the whole task completes, so a load stopped earlier leaves the next load
        // treated as the first.
        worldLoadedThisSessionYet = true;
    }

    /// <summary>
    /// Returns from an open map to the world view that was kept loaded. The map departs and is
    /// destroyed behind the transition, and the world view is reactivated for its arrival.
    /// </summary>
    IEnumerator RestoreWorldFromMapTask()
    {
        RootUI.Instance.CloseAllDialogs();

        yield return StartCoroutine(DepartFromCurrentScene());

        var transition = Transition.Show(TransitionType.Default);
        yield return null;
        while (Transition.State == TranstionState.FadingIn)
        {
            yield return null;
        }

        // BeginDestroy runs on the map before Unity's Destroy, which takes effect only at the end
        // of the frame.
        MapView.CurrentMap.BeginDestroy();
        Destroy(MapView.CurrentMap.gameObject);

        transition.Release();

        WorldView.Current.gameObject.SetActive(true);
        yield return StartCoroutine(WorldView.Current.OnViewArrival(flightPlan));

        FinishUpTravel();
    }

    public UnityEngine.Coroutine GoToWorldMap()
    {
        // Only shows the battle select dialog. No travel state changes and no coroutine is
        // returned.
        BattleSelectDialog.Show();
        return null;
    }

    public UnityEngine.Coroutine GoToAllianceMap()
    {
        Logger.InfoCh("UI", "SceneTransition.GoToAllianceMap");
        PrepForTravel(SceneType.AllianceMap);
        return StartCoroutine(GoToMapTask(Config.UIConfig.allianceMapPrefab.id, "alliance"));
    }

    public UnityEngine.Coroutine GoToWarMap(int nodeIndex = 0)
    {
        Logger.InfoCh("UI", "SceneTransition.GoToWarMap " + nodeIndex);
        PrepForTravel(SceneType.WarMap);

        // Falls back to the shared baked config when the UI config has no war map prefab.
        var pref = Config.UIConfig.warMapPrefab ?? Config.SharedBaked.uiConfig.warMapPrefab;
        // Stored in a static before loading. The node index is not passed to GoToMapTask.
        WarMap.StartingNodeIndex = nodeIndex;
        var profile = Session.Instance.InitUserProfile();
        return StartCoroutine(GoToMapTask(
            pref.id,
            "war",
            () => {
                // Evaluated only after the prefab has loaded. False sends the player home instead
                // of showing the map.
                return profile.Contests.War.CanGoToWarMap();
            }
        ));
    }

    IEnumerator GoToMapTask(string mapAssetId, string debugName, System.Func<bool> canContinue = null)
    {
        AppCrashDetection.MarkAppScreen(debugName);
        RootUI.Instance.CloseAllDialogs();

        yield return StartCoroutine(DepartFromCurrentScene());

        // Prepare the environment for the Map (which means typically unloading the World view, but not necessarily):
        var transition = Transition.Show(TransitionType.Default);
        while (Transition.State == TranstionState.FadingIn)
        {
            yield return null;
        }

        // Any previous map is destroyed, but the world view is only deactivated, which lets
        // GoToHomeWorld later restore it without reloading.
        if (MapView.CurrentMap)
        {
            Destroy(MapView.CurrentMap.gameObject);
        }
        if (WorldView.Current)
        {
            WorldView.Current.gameObject.SetActive(false);
        }
        yield return StartCoroutine(UnloadUnusedAssetsIfRequired());

        // Load the viewprefab
        GameObject mapPrefab = null;

        var finished = false;

        // Both the success and error callbacks set finished. Only success sets mapPrefab, through
        // a synchronous Load of the asset the async call has just brought in.
        ResourceLoader.Instance.LoadAsync(
            mapAssetId,
            (mapViewAsset) =>
            {
                finished = true;
                mapPrefab = ResourceLoader.Instance.Load(mapAssetId) as GameObject;
            },
            (progress) =>
            {
                Transition.SetText(Lang.Tran("loading-bundle", "Loading additional content"));
                Transition.SetProgress(progress);
            },
            (error) =>
            {
                finished = true;
                Logger.ErrorCh("UI", "Error loading map bundle: " + error);
            }
        );
        while (!finished)
        {
            yield return null;
        }

        // A failed load or a false canContinue releases the transition and falls back to
        // GoToHomeWorld, which starts a new trip.
        if (mapPrefab != null && (canContinue == null || canContinue()))
        {
            var prefabMapView = mapPrefab.GetComponent<MapView>();
            if (prefabMapView)
            {
                // OnBeforeMapViewLoaded runs on the prefab's own component, before any instance
                // exists.
                yield return StartCoroutine(prefabMapView.OnBeforeMapViewLoaded());
            }

            ResourceLoader.Instantiate(mapPrefab);
            // One frame passes before MapView.CurrentMap is checked for an arrival.
            yield return null;

            transition.Release();

            // Play arrival animations...
            if (MapView.CurrentMap)
            {
                yield return StartCoroutine(MapView.CurrentMap.OnViewArrival(flightPlan)); // blocking
            }

            FinishUpTravel();
        }
        else
        {
            transition.Release();

            GoToHomeWorld();
        }
    }

    public UnityEngine.Coroutine GoToTeamScreen()
    {
        
        UnityEngine.Coroutine ret = null;
        // The world is unloaded when the feature flag says always, or on low-performance devices
        // when that option is set. Otherwise the dialog opens over the loaded world.
        if (GameFeatures.Instance.TeamScreen_UnloadTileWorldAlways || (GameFeatures.Instance.TeamScreen_UnloadTileWorldOnLowPerformance && WolfDevice.IsLowPerformance))
        {
            ret = StartCoroutine(GoToTeamScreenAndHideWorldTask());
        }
        else
        {
            ret = StartCoroutine(GoToTeamScreenOverWorldTask());
        }
        
        return ret;
    }

    /// <summary>
    /// Opens the team dialog over the current world without PrepForTravel or FinishUpTravel, so
    /// Travelling and the flight plan are left unchanged.
    /// </summary>
    IEnumerator GoToTeamScreenOverWorldTask()
    {
        RootUI.Instance.CloseAllDialogs();

        var transition = Transition.Show(TransitionType.UiScene);
        yield return null;

        // Preloading runs while the transition fades in. The dialog is shown only once fade-in is
        // over.
        yield return CharacterDialog.Preload((totalProgress, smallProgress, message) =>
        {
            Transition.SetProgress(totalProgress);
            Transition.SetText(message);
        });

        while (Transition.State == TranstionState.FadingIn)
        {
            yield return null;
        }

        CharacterDialog.Show();

        transition.Release();

        // Unused assets are unloaded after the dialog is already visible.
        yield return StartCoroutine(UnloadUnusedAssetsIfRequired());
    }

    /// <summary>
    /// Unloads the world behind the transition and shows the team dialog on its own. Closing the
    /// dialog reloads the home world.
    /// </summary>
    IEnumerator GoToTeamScreenAndHideWorldTask()
    {
        RootUI.Instance.CloseAllDialogs();

        yield return StartCoroutine(DepartFromCurrentScene());

        var transition = Transition.Show(TransitionType.UiScene);
        yield return null;

        yield return CharacterDialog.Preload((totalProgress, smallProgress, message) =>
        {
            Transition.SetProgress(totalProgress);
            Transition.SetText(message);
        });

        while (Transition.State == TranstionState.FadingIn)
        {
            yield return null;
        }

        if (WorldView.Current)
        {
            // The Blank level drops the world view, and Primary is reset to the player's own
            // world.
            Application.LoadLevel("Blank");
            yield return null;
            TileWorld.Primary = UserProfile.Current.World;
        }

        transition.Release();

        yield return StartCoroutine(UnloadUnusedAssetsIfRequired());

        // Clears Travelling and re-enables touch, even though PrepForTravel was not called on this
        // path.
        FinishUpTravel();

        var dialog = CharacterDialog.Show();
        // Don't forget that avatar screen can go Home too, in which case this handler is redundant (against a new world):
        dialog.Closed += (_) =>
        {
            GoToHomeWorld();
        };
    }

    IEnumerator DepartFromCurrentScene()
    {
        // An open map takes precedence. A world view departs only when it is visible, and with
        // neither, nothing plays.
        if (MapView.CurrentMap)
        {
            yield return StartCoroutine(MapView.CurrentMap.OnViewDeparture(flightPlan));
        }
        else if (WorldView.Current && WorldView.Current.Visible)
        {
            yield return StartCoroutine(WorldView.Current.OnViewDeparture(flightPlan));
        }
    }

    SceneFlightPlan.SceneData PrepForTravel(SceneType targetSceneType)
    {
        // Stopping every coroutine on this component cancels any trip still running, so the latest
        // travel call wins.
        StopAllCoroutines();

        Travelling = true;
        flightPlan.SwitchDestination(targetSceneType);

        RootUI.Instance.TouchControlsEnabled = false;

        Logger.Info("Prepping for scene flight: " + targetSceneType);

        // Callers set World on the returned destination when the trip targets a specific world.
        return flightPlan.To;
    }

    void FinishUpTravel()
    {
        Travelling = false;
        RootUI.Instance.TouchControlsEnabled = true;

        Logger.Info("Finished up scene travel");
    }

    /// <summary>
    /// Stops travel on this component and on both current views. If a trip was cut short, it clears
    /// Travelling and turns touch back on.
    /// </summary>
    public void StopForDestroy()
    {
        StopAllCoroutines();
        if (WorldView.Current)
        {
            WorldView.Current.StopAllCoroutines();
        }
        if (MapView.CurrentMap)
        {
            MapView.CurrentMap.StopAllCoroutines();
        }

        // Destroy methods are called after OnDestroyed:
        if (Travelling && RootUI.Exists)
        {
            Travelling = false;
            RootUI.Instance.TouchControlsEnabled = true;
        }
    }

    /// <summary>
    /// Restores touch if the component is destroyed mid-trip. The RootUI.Exists check covers the
    /// case where RootUI is already gone.
    /// </summary>
    void OnDestroy()
    {
        if (Travelling && RootUI.Exists)
        {
            RootUI.Instance.TouchControlsEnabled = true;
        }
    }

    /// <summary>
    /// Skipped on devices not flagged as low-memory, and while From is still null, which holds
    /// until PrepForTravel has run twice because the plan's initial To is null. Otherwise it waits
    /// frame by frame for the unload to finish.
    /// </summary>
    IEnumerator UnloadUnusedAssetsIfRequired()
    {
        // Invasive-feeling on low-end devices but critical for extended TileWorld playtime:
        if (WolfDevice.IsLowMemory && flightPlan.From != null)
        {
            var op = Resources.UnloadUnusedAssets();

            while (!op.isDone)
            {
                yield return null;
            }
        }
    }

    public UnityEngine.Coroutine WaitForSaveTransitionAnd(BattleDirector battle, System.Action callback)
    {
        return StartCoroutine(WaitForSaveTransitionTask(battle, callback));
    }

    /// <summary>
    /// Holds a Default transition while the battle is saving, unless comms are mocked. The callback
    /// runs before the release, so its work happens behind the covered screen.
    /// </summary>
    IEnumerator WaitForSaveTransitionTask(BattleDirector battle, System.Action callback)
    {
        var transition = Transition.Show(TransitionType.Default);
        while (battle.SaveState == BattleSaveState.Saving && !DeviceSettings.MockedComms) // do not block in mocked comms mode
        {
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
        transition.Release();
    }

    public void ShowSpaceBridgeDialog()
    {
        StartCoroutine(ShowSpaceBridgeDialogTask());
    }

    /// <summary>
    /// Unlike the team screen, fade-in completes before preloading starts. The dialog prefab is
    /// then loaded from config with a fallback and added to RootUI behind the transition.
    /// </summary>
    IEnumerator ShowSpaceBridgeDialogTask()
    {
        Transition.Lock transition = Transition.Show(TransitionType.UiScene);
        yield return null;

        while (Transition.State == TranstionState.FadingIn)
        {
            yield return null;
        }

        yield return SpaceBridgeDialog.Preload((totalProgress, smallProgress, message) =>
        {
            Transition.SetProgress(totalProgress);
            Transition.SetText(message);
        });

        var prefab = ResourceLoader.Instance.LoadWithFallback(gameConfig => gameConfig.uiConfig.spaceBridgeDialog);
        RootUI.AddDialogPrefab<SpaceBridgeDialog>(prefab);

        transition.Release();

        yield return StartCoroutine(UnloadUnusedAssetsIfRequired());
    }
}
