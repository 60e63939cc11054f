/*
 * Drives the login load as a coroutine that builds a graph of loading tasks, starts them together
 * and waits until each reports full progress. Every task has dependencies on other tasks and a
 * weight. StartLoadTasks rescales the weights to sum to TASKS_PROPORTION, and the transition bar
 * shows TASKS_OFFSET plus the weighted sum of task progress. Task events update the transition
 * text and bar. A presync step is wired in between connecting and the user bundle download when
 * the last load was not on this version, or when the startup bundles are not cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.profiler;

public class LoginSequence
{
#pragma warning disable 0414
    public int OverrideTutorialGroup = 0;
    public bool IsFirstAppLoad = false;
#pragma warning restore 0414

    /// <summary>
    /// Together the tasks fill 31/32 of the bar, starting at 1/64, so the bar stays short of full
    /// while they run.
    /// </summary>
    const float TASKS_PROPORTION = 0.96875f; // 31/32
    const float TASKS_OFFSET     = 0.015625f; // 1/64

    DateTime startTime;
    /// <summary>
    /// Set once a login starts and never cleared here, so a second call on the same instance exits
    /// at once.
    /// </summary>
    Transition.Lock transition;

    List<LoadingTask> tasks = new List<LoadingTask>();

    public IEnumerator LoginTask(Session session, string environment, Transition.Lock handedLock)
    {
        if (transition != null)
        {
            // Doesn't make sense to allow another login when we're already logged in.
            Debug.LogError("Why are you logging in twice?");
            yield break;
        }

        startTime = DateTime.UtcNow;

        Logger.InfoCh("config", "LoginSequence using environment " + environment);
        EnvironmentPrefs.environment = environment;
        DeviceSettings.MockedComms = false;
        
        LoadTimeProfiler.StartAnalyticRecord(IsFirstAppLoad ? "login-first" : "login", false);

        // A handed-in lock keeps an already showing transition; otherwise a new one is shown.
        if (handedLock == null)
        {
            transition = Transition.Show(TransitionType.Wolf);
        }
        else
        {
            transition = handedLock;
        }

        Transition.SetText("...");
        Transition.SetProgress(TASKS_OFFSET);

        if (BundleLoader.UseAssetBundles())
        {
            ResourceLoader.Instance.InitializeBundleStates();
        }

        // Step 1: Load server downloadable content and markups in parallel

        BundleLoadingTask initialBundleLoad = session.gameObject.AddComponent<BundleLoadingTask>();
        if (BundleLoader.UseAssetBundles())
        {
            initialBundleLoad.SetBundleNames(BundleLoader.AddBundleDependencies(BundleLoader.GetBundleStates(BundleLoader.GetPreloadBundleNames())).Select(b => b.Name));
            initialBundleLoad.ComputeTaskWeight();
        }
        tasks.Add(initialBundleLoad);

        ConnectTask connectTask = session.gameObject.AddComponent<ConnectTask>();
        // Weights are relative until StartLoadTasks scales them; doubling gives connect and sync
        // twice their initial share of the bar.
        connectTask.TaskWeight *= 2;
        tasks.Add(connectTask);

        SyncLoadingTask syncTask = session.gameObject.AddComponent<SyncLoadingTask>();
        syncTask.OverrideTutorialGroup = OverrideTutorialGroup;
        syncTask.TaskWeight *= 2;
        syncTask.Dependencies.Add(connectTask);
        tasks.Add(syncTask);

        BundleLoadingTask userBundleLoad = session.gameObject.AddComponent<BundleLoadingTask>();
        if (BundleLoader.UseAssetBundles())
        {
            // Weighted by the estimated bytes still to download, so this task's share of the bar
            // follows download size.
            userBundleLoad.TaskWeight = EstimateFactionDownloadSize(initialBundleLoad.BundleNames);
        }
        userBundleLoad.Dependencies.Add(connectTask);
        userBundleLoad.Dependencies.Add(initialBundleLoad);
        tasks.Add(userBundleLoad);

        AssetPreloadTask assetPreloadTask = session.gameObject.AddComponent<AssetPreloadTask>();
        assetPreloadTask.Dependencies.Add(initialBundleLoad);
        tasks.Add(assetPreloadTask);

        ShaderWarmupTask shaderWarmupTask = session.gameObject.AddComponent<ShaderWarmupTask>();
        shaderWarmupTask.TaskWeight *= 0.5f;
        shaderWarmupTask.Dependencies.Add(assetPreloadTask);
        tasks.Add(shaderWarmupTask);

        // World loading waits on sync, asset preload and shader warmup, and gets four times its
        // initial weight.
        WorldLoadingTask worldLoadingTask = session.gameObject.AddComponent<WorldLoadingTask>();
        worldLoadingTask.TaskWeight *= 4;
        worldLoadingTask.SyncTask = syncTask;
        worldLoadingTask.Dependencies.Add(syncTask);
        worldLoadingTask.Dependencies.Add(assetPreloadTask);
        worldLoadingTask.Dependencies.Add(shaderWarmupTask);
        tasks.Add(worldLoadingTask);

        bool previousLoadSuccess = DeviceSettings.WasPreviousSuccessfulLoadSameVersion();
        bool bundlesAreCached = BundleLoader.AreRequiredStartupBundlesCached();

        Logger.InfoCh("load", "previousLoadSuccess=", previousLoadSuccess, " bundlesAreaCached=", bundlesAreCached);

        // Skipped when the previous load on this version succeeded and the startup bundles are
        // cached. Otherwise the order becomes connect, presync, user bundles, then sync.
        if (!previousLoadSuccess || !bundlesAreCached)
        {
            PresyncTask presyncTask = session.gameObject.AddComponent<PresyncTask>();
            tasks.Add(presyncTask);

            presyncTask.Dependencies.Add(connectTask);
            presyncTask.BundleTaskForPresync = userBundleLoad;

            userBundleLoad.Dependencies.Add(presyncTask);
            syncTask.Dependencies.Add(userBundleLoad);
        }

        StartLoadTasks();

        transition.Release();

        // Polls once per frame until every task reports progress of at least 1; a task that never
        // completes keeps the coroutine waiting.
        while (tasks.Any(t => t.Progress < 1f))
        {
            yield return null;
        }
        Transition.SetProgress(TASKS_PROPORTION);

        LoadTimeProfiler.EndAnalyticRecord(IsFirstAppLoad ? "login-first" : "login");

        if (IsFirstAppLoad)
        {
            // Boot time in seconds since LoginTask began, reported only on the first app load.
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "prf_timing", ( DateTime.UtcNow - startTime ).TotalSeconds.ToString() }
            };
            Analytics.AddDeviceParams(parameters);
            Analytics.TrackEvent("performance.track.boottime", parameters);
        }

        App.Instance.ProcessStartParams();

        // Recorded last, so a login that stops early leaves this version unmarked and the next
        // launch takes the presync path.
        DeviceSettings.MarkSuccessfulLoadVersion();
    }

    /// <summary>
    /// Estimates the bytes still to download for faction bundles, leaving out bundles in the
    /// initial load and ones already cached. With no remembered faction it takes the largest total
    /// across all configured factions, so factions needing 40 MB and 25 MB give 40 MB. With no
    /// factions configured it returns 0.
    /// </summary>
    static long EstimateFactionDownloadSize(string[] excludeBundles)
    {
        if (DeviceSettings.LastFaction != null)
        {
            List<string> preloadBundleNames = new List<string>();
            FactionUtils.GetPreloadAssetBundleNames(DeviceSettings.LastFaction, preloadBundleNames);

            IEnumerable<BundleLoader.AssetBundleStatus> allBundleReqs = BundleLoader.AddBundleDependencies(BundleLoader.GetBundleStates(preloadBundleNames));
            IEnumerable<BundleLoader.AssetBundleStatus> remainingBundleReqs = allBundleReqs.Except(BundleLoader.GetBundleStates(excludeBundles)).Where(bs => !bs.IsCached());
            return BundleLoader.CalculateTotalSize(remainingBundleReqs);
        }
        else
        {
            // Conservative estimate: assume each faction has its own bundles.
            long maxDownloadSize = 0;
            foreach (var factionConfig in Config.Shared.factionConfigs)
            {
                List<string> preloadBundleNames = new List<string>();
                FactionUtils.GetPreloadAssetBundleNames(factionConfig, preloadBundleNames);

                IEnumerable<BundleLoader.AssetBundleStatus> allBundleReqs = BundleLoader.AddBundleDependencies(BundleLoader.GetBundleStates(preloadBundleNames));
                IEnumerable<BundleLoader.AssetBundleStatus> remainingBundleReqs = allBundleReqs.Except(BundleLoader.GetBundleStates(excludeBundles)).Where(bs => !bs.IsCached());
                long factionDownloadSize = BundleLoader.CalculateTotalSize(remainingBundleReqs);
                if (factionDownloadSize > maxDownloadSize)
                {
                    maxDownloadSize = factionDownloadSize;
                }
            }
            return maxDownloadSize;
        }
    }

    private void StartLoadTasks()
    {
        // Normalises weights to sum to TASKS_PROPORTION: weights 1, 2 and 1 total 4 and become
        // 0.2421875, 0.484375 and 0.2421875. A total at or below float.Epsilon leaves the weights
        // unscaled. Handlers are attached before any task starts, so early updates reach the
        // transition.
        float totalWeight = 0;
        foreach (var task in tasks)
        {
            totalWeight += task.TaskWeight;
            task.TextUpdated += UpdateTransitionText;
            task.ProgressUpdated += UpdateTransitionProgress;
        }

        if (totalWeight > float.Epsilon)
        {
            float scale = TASKS_PROPORTION / totalWeight;
            foreach (var task in tasks)
            {
                task.TaskWeight *= scale;
            }
        }

        foreach (var task in tasks)
        {
            task.StartLoad();
        }
    }

    private void UpdateTransitionText()
    {
        // Shows the text of the first running task that has any, in the order tasks were added, so
        // earlier tasks win when several run at once.
        foreach (var task in tasks)
        {
            if (task.Running && !string.IsNullOrEmpty(task.Text))
            {
                Transition.SetText(task.Text);
                break;
            }
        }
    }

    private void UpdateTransitionProgress()
    {
        // Offset plus each task's progress times its scaled weight; a task weighted 0.5 at half
        // progress, with the rest at 0, shows 0.015625 + 0.25 = 0.265625.
        float progress = TASKS_OFFSET;
        foreach (var task in tasks)
        {
            progress += task.Progress * task.TaskWeight;
        }
        Transition.SetProgress(progress);
    }
}
