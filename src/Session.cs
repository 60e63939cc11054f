/*
 * Session is a MonoBehaviour singleton, created on first access, that owns per-player state: the
 * user profile, network, scene transitions, action runner and several managers. Each frame it
 * updates quests, every item in managedItems and, under config flags, the profile timelines. Login
 * runs as a coroutine, either online through LoginSequence or mocked with a local profile and an
 * optional bundle preload. Pause, Stop and Destroy save through TrySave and tear down the network
 * and scenes. SessionCallbackQueues holds UI callbacks that run one at a time only when nothing
 * blocks them. SessionClientContext keeps a stack of ClientContext values, re-runs the
 * ActionGroupDecider a couple of frames after the top changes, and raises Evaluated, which Session
 * forwards to world triggers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.remote;
using com.torvinex.rpc.valvivex;
using com.torvinex.rpc.userservice;
using com.torvinex.profiler;
using com.torvinex.commslib;
using comms;

public class Session : MonoBehaviour
{
    public readonly NotificationsManager Notifications = new NotificationsManager();
    public readonly ChatsManager Chat = new ChatsManager();
    public readonly Alliances Alliances = new Alliances();
    public readonly SessionCallbackQueues Queues = new SessionCallbackQueues();
    public readonly SpeechBubbleManager SpeechBubbles = new SpeechBubbleManager();
    public readonly SessionClientContext Context = new SessionClientContext();
    /// <summary>
    /// Init fills this list in the order Prompts, Context, Reminders, Network, and both Update and
    /// Dispose walk it in that order.
    /// </summary>
    List<ISessionManaged> managedItems = new List<ISessionManaged>();
    
    public Session()
    {
    }

    public event Action Stopped;

    /// <summary>
    /// This is static, so it counts StartPlayingOnline calls across every Session instance and
    /// keeps its value after Destroy.
    /// </summary>
    public static int LoginAttempts {get; private set;}

    public SceneTransitions Scenes {get; private set;}

    public bool PreloadAssetBundlesFinished = false;
    /// <summary>
    /// OnlineAndReady needs both this flag and CommsLoginFinished, and StartPlayingOnline resets
    /// both to false before each login.
    /// </summary>
    public bool AssetLoginFinished = false;
    public bool CommsLoginFinished = false;

    /// <summary>
    /// This holds the running login so a new StartPlayingOnline can stop it before starting
    /// another.
    /// </summary>
    IEnumerator loginTaskEnumerator;

    static Session _instance;

    public static Session Instance
    {
        get  
        {
            // An instance is created only in play mode, so outside it this returns null when none
            // exists. Init is guarded by _inited, so repeated calls are harmless.
            if (_instance == null && Application.isPlaying) {
                _instance = AppUtils.GetOrCreateStaticGameObject<Session>("Session");
                _instance.Init();
                Logger.Info("Session.Instance resetting singleton ", _instance.GetHashCode().ToString("X"));
            }

            return _instance;
        }
    }

    public static bool IsHeadless { get; private set; }

    public static void InitHeadless()
    {
        IsHeadless = true;
    }
        
    /// <summary>
    /// This is false in headless mode even if an instance exists, and false until Init has
    /// finished.
    /// </summary>
    public static bool Exists { get { return !IsHeadless && _instance != null && _instance._inited; } }

    public static bool HasProfile { get { return _instance != null && _instance.Profile != null; } }

    public bool OnlineAndReady {
        get {
            return Network != null && Network.IsOnline() && AssetLoginFinished && CommsLoginFinished;
        }
    }

    public ActionsRunner Actions {get; private set;}
    public HighlightsManager Highlights {get; private set;}
    public PromptsManager Prompts {get; private set;}
    public LocalReminders Reminders {get; private set;}

    public Alliance MyAlliance
    {
        get { return Profile == null ? null : Profile.Alliance; }
    }

    public UserContests Contests
    {
        get { return Profile == null ? null : Profile.Contests; }
    }

    public UserQuests Quests
    {
        get { return Profile == null ? null : Profile.Quests; }
    }

    public PlayerStats Stats
    {
        get { return Profile == null ? null : Profile.Stats; }
    }

    public bool IsStopped {get; private set;}

    UserProfile _profile;

    public UserProfile Profile
    {
        get { return _profile; }
        set
        {
            // Moving the PreStatChange handler from the old profile to the new one means only the
            // current profile notifies quests. Assigning the same profile again unsubscribes and
            // then resubscribes, so the handler is never attached twice.
            if(_profile != null) {
                _profile.Stats.PreStatChange -= HandleProfilePreStatChange;
            }

            _profile = value;

            if(value != null) {
                _profile.Stats.PreStatChange += HandleProfilePreStatChange;
            }
        }
    }

    public List<LoginConflict> ProfileConflicts;

    public comms.WolfNetwork Network {get; private set;}

    bool _inited;

    /// <summary>
    /// Context.SetSession must run before any reevaluation, because ReevaluateContext reads
    /// session.Profile through it.
    /// </summary>
    void Init()
    {
        if(_inited) {
            return;
        }

        Network = new comms.WolfNetwork();
        Scenes = gameObject.AddComponent<SceneTransitions>();
        Highlights = new HighlightsManager();
        Prompts = new PromptsManager();
        Actions = new ActionsRunner();
        Reminders = new LocalReminders(this);
        Context.SetSession(this);

        Context.Evaluated += HandleEvaluated;

        managedItems.Add(Prompts);
        managedItems.Add(Context);
        managedItems.Add(Reminders);
        managedItems.Add(Network);

        _inited = true;
    }

    /// <summary>
    /// The action list is ignored, and world triggers are told only when both a primary tile world
    /// and a current world view exist.
    /// </summary>
    void HandleEvaluated(List<BaseAction> obj)
    {
        if(TileWorld.Primary != null && WorldView.Current) {
            TileWorld.Primary.Triggers.OnContextEvaluated();
        }
    }

    public UserProfile InitUserProfile()
    {
        // The profile is created and loaded only once; later calls return the existing one.
        if(Profile == null) {
            Profile = new UserProfile();
            Profile.Load();
        }

        return Profile;
    }

    void HandleProfilePreStatChange()
    {
        if(Quests != null) {
            Quests.PreStateChange();
        }
    }

    RequirementContext _reqContext;
    public RequirementContext RequirementContext
    {
        get
        {
            // The profile is passed only when the context is first created. Target and
            // ClientContext are reset on every access, so each caller gets the current top context
            // and no leftover target.
            if (_reqContext == null) {
                _reqContext = new RequirementContext(Profile);
            }
            _reqContext.Target = null;
            _reqContext.ClientContext = Context.Context;
            return _reqContext;
        }
    }

    void Update()
    {
        if(IsStopped) {
            return; 
        }

        if (Quests != null)
            Quests.Update();

        managedItems.ForEach((item) => {
            item.Update();
        });

        // Timelines tick only outside battle, with bundleTimelines on and disableIAPs off; both
        // flags count as false when they do not resolve.
        if (Profile != null && Profile.Timelines != null && !Scenes.AtBattle() 
            && ConfigUtils.Resolve(Config.Shared.feature.bundleTimelines, false)
            && !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false)) 
        {
            Profile.Timelines.Update();
        }
    }

    void FixedUpdate()
    {
        HarvestStonesCommand.TryCreateAndEnqueue();
    }

    bool returningFromBattleMap;

    /// <summary>
    /// If a profile already exists, this logs, restarts the app and returns null instead of a
    /// coroutine, so callers must accept null.
    /// </summary>
    public Coroutine StartPlayingOnline(string environment, int overrideTutorialGroup = 0, bool isFirstAppLoad = false, Transition.Lock transitionLock = null)
    {
        Debug.Log("Start playing online " + environment);

        if(Profile != null) {
            Logger.Error(54, "Session was already logged in.");
            App.Instance.Restart(transitionLock);
            return null;
        }
            
        Session.LoginAttempts++;
        CommsLoginFinished = false;
        AssetLoginFinished = false;

        if (loginTaskEnumerator != null)
            StopCoroutine(loginTaskEnumerator);

        var loginSequence = new LoginSequence();
        loginSequence.OverrideTutorialGroup = overrideTutorialGroup;
        loginSequence.IsFirstAppLoad = isFirstAppLoad;
        loginTaskEnumerator = loginSequence.LoginTask(this, environment, transitionLock);
        return StartCoroutine(loginTaskEnumerator);
    }

    public Coroutine StartPlayingMocked(PrototypeConfig config = null)
    {
        if(Profile != null) {
            Logger.Error(54, "Session was already logged in.");
            App.Instance.Restart();
            return null;
        }
            
        return StartCoroutine(StartPlayingMocked_Coroutine(config));
    }

    /// <summary>
    /// Setting MockedComms also makes TrySave write the profile. When asset bundles are used, the
    /// preload bundle names plus their dependencies load first, with progress forwarded to the
    /// transition. The scene then changes to a debug battle built from the prototype config, or
    /// otherwise to home or the last attack. The transition is released at the end.
    /// </summary>
    IEnumerator StartPlayingMocked_Coroutine(PrototypeConfig proto)
    {
        Logger.InfoCh("config", "StartPlayingOffline environment ", EnvironmentPrefs.environment);
        DeviceSettings.MockedComms = true;
        var transition = Transition.Show(TransitionType.Wolf);

        var session = Session.Instance;
        session.Profile = new UserProfile();
        session.Profile.Load(true, proto);

        WolfDevice.UpdateUsingConfig();

        if (BundleLoader.UseAssetBundles()) {
            var initialBundleLoad = Session.Instance.gameObject.AddComponent<BundleLoadingTask>();
            initialBundleLoad.ProgressUpdated += () => {
                Transition.SetProgress(initialBundleLoad.Progress);
            };

            //Copy the currently loaded bundle state
            ResourceLoader.Instance.InitializeBundleStates();
            initialBundleLoad.SetBundleNames(BundleLoader.AddBundleDependencies(BundleLoader.GetBundleStates(BundleLoader.GetPreloadBundleNames())).Select(b => b.Name));
            initialBundleLoad.ComputeTaskWeight();
            yield return initialBundleLoad.StartLoad();
        }

        Reminders.Invalidate();

        if(proto != null) {
            var setup = AttackPlayerCommand.CreateDebugBattleSetup(session.Profile, false);
            setup.PopulateRewardsForBattleZone();
            setup.BattleIntro = false;
            setup.SetPrototype(proto);
            Instance.Scenes.GoToWorldSetup(setup);
        } else {
            session.Scenes.GoToHomeOrLastAttack();
        }

        transition.Release();
    }

    public void SetReturningFromBattleMap()
    {
        returningFromBattleMap = true;
    }

    /// <summary>
    /// This reads and clears the flag: after one SetReturningFromBattleMap, the first call returns
    /// true and the next returns false.
    /// </summary>
    public bool CollectReturnFromBattleMap()
    {
        var returning = returningFromBattleMap;
        returningFromBattleMap = false;
        return returning;
    }

    public void SkipTutorial()
    {
        // Every action item of this group has its action list run, and nothing happens if the
        // group is absent.
        var group = Config.Shared.GetActionGroupById("0-fake-tutorial-finished");
        if (group != null) {
            foreach (var item in group.actionItems)
                Actions.Run(item.actions);
        }
    }

    public void ResetActionGroupDeciderForConfigReload()
    {
        if (Context != null) {
            Context.HandleNewConfig();
        }
    }

    public Coroutine StartCoroutineAndGetCallback(IEnumerator enumerator, Action onDone)
    {
        return StartCoroutine(StartCoroutineAndGetCallbackTask(enumerator, onDone));
    }

    IEnumerator StartCoroutineAndGetCallbackTask(IEnumerator enumerator, Action onDone)
    {
        // Stepping the enumerator by hand and yielding each Current lets Unity honour nested yield
        // instructions. onDone runs only after MoveNext returns false, so it is skipped if the
        // coroutine is stopped or throws.
        while(enumerator.MoveNext()) {
            yield return enumerator.Current;
        }
        onDone();
    }

    public Coroutine StartCoroutineAndGetCallback(Coroutine coroutine, Action onDone)
    {
        return StartCoroutine(StartCoroutineAndGetCallbackTask(coroutine, onDone));
    }

    IEnumerator StartCoroutineAndGetCallbackTask(Coroutine coroutine, Action onDone)
    {
        // Yielding a Coroutine makes Unity wait until that coroutine has finished before onDone
        // runs.
        yield return coroutine;
        onDone();
    }

    public void Pause()
    {
        // The profile is saved before the network pauses.
        TrySave();
        if (Network != null)
            Network.Pause();
    }

    public void Resume()
    {
        // A stopped session never resumes its network.
        if (!IsStopped && Network != null)
            Network.Resume();
    }

    public void Stop()
    {
        // This runs only once. The network stops first, then the profile is saved, and every
        // coroutine, including a running login, is stopped. Only after the scenes stop is
        // IsStopped set and the Stopped event raised; from then on Update and Resume do nothing.
        if (!IsStopped) {
            if (Network != null) {
                Network.StopForDestroy();
            }

            TrySave();

            StopAllCoroutines();
            Scenes.StopForDestroy();
            IsStopped = true;

            if (Stopped != null) {
                Stopped();
            }
        }
    }

    void TrySave()
    {
        if (Profile != null) {
            // The profile is written only in the editor or with mocked comms, while reminders are
            // validated whenever a profile exists.
            if(Application.isEditor || DeviceSettings.MockedComms) {
                Profile.Save();
            }
            Reminders.Validate();
        }
    }

    public void Destroy()
    {
        Stop();

        // Clearing the singleton lets the next Instance access build a new session.
        if(this == _instance) {
            _instance = null;
        }

        AppUtils.Destroy(this);
    }

    void OnDestroy()
    {
        Dispose();
    }

    void Dispose()
    {
        // This clears the singleton again for the case where Unity destroys the object without
        // Destroy being called.
        if(this == _instance) {
            _instance = null;
        }

        managedItems.ForEach((item) => {
            item.Dispose();
        });
    }
}

/// <summary>
/// Callbacks wait in three FIFO queues, and each Pop method runs at most one callback per call,
/// returning true only when it ran one.
/// </summary>
public class SessionCallbackQueues
{
    Queue<Action<CanvasHud>> canvasCallbackQueue = new Queue<Action<CanvasHud>>();
    Queue<Action> nonBattleCallbackQueue = new Queue<Action>();
    Queue<Action> playerXPCallbackQueue = new Queue<Action>();

    public void QueueCanvas(Action<CanvasHud> callback)
    {
        canvasCallbackQueue.Enqueue(callback);
    }

    public void QueueCanvasUnique(Action<CanvasHud> callback)
    {
        // Delegates with the same method and target compare equal here, so a repeated callback is
        // queued only once.
        if (!canvasCallbackQueue.Contains(callback))
            canvasCallbackQueue.Enqueue(callback);
    }

    public bool PopCanvasQueue(CanvasHud hud)
    {
        // The canvas queue waits on any dialog, while the other queues wait only on blocking
        // dialogs. A callback is dequeued before it runs, so one that throws is not retried.
        if (canvasCallbackQueue.Count > 0 && !RootUI.Instance.HasDialog && !Session.Instance.Scenes.TravellingOrTransitioning) {
            Action<CanvasHud> action = canvasCallbackQueue.Dequeue();
            action(hud);
            return true;
        }

        return false;
    }

    public void QueueNonBattle(Action callback)
    {
        nonBattleCallbackQueue.Enqueue(callback);
    }

    public bool PopNonBattleQueue()
    {
        if (nonBattleCallbackQueue.Count > 0 && !RootUI.Instance.HasBlockingDialog() && !Session.Instance.Scenes.TravellingOrTransitioning) {
            Action action = nonBattleCallbackQueue.Dequeue();
            action();
            return true;
        }

        return false;
    }

    /// <summary>
    /// This reports only whether callbacks are pending, ignoring the dialog and travel checks.
    /// </summary>
    public bool QueryNonBattleQueue()
    {
        return nonBattleCallbackQueue.Count > 0;
    }

    public void QueuePlayerXP(Action callback)
    {
        playerXPCallbackQueue.Enqueue(callback);
    }

    public bool PopPlayerXPQueue()
    {
        // XP callbacks also wait while a prompt is open.
        if (playerXPCallbackQueue.Count > 0 && !RootUI.Instance.HasBlockingDialog() && !Session.Instance.Scenes.TravellingOrTransitioning && !Session.Instance.Prompts.HasOpenPrompt()) {
            Action action = playerXPCallbackQueue.Dequeue();
            action ();
            return true;
        }
        return false;
    }
}

public class SessionClientContext : ISessionManaged
{
    /// <summary>
    /// The last element is the active context, so Context is null when the stack is empty.
    /// </summary>
    readonly List<ClientContext> ContextStack = new List<ClientContext>();
    ActionGroupDecider decider;
    /// <summary>
    /// InvalidateContext sets this to 2, Update counts it down, and reaching 0 triggers
    /// reevaluation; 0 means the context is valid.
    /// </summary>
    int invalidateCountdown;
    public DateTime lastInvalidatedAt {get; private set;}
    Session session;
    ActionSequence LastSequence;

    public ClientContext Context
    {
        get
        {
            return ContextStack.LastOrDefault();
        }
    }

    public event Action PreEvaluate;
    public event Action<List<BaseAction>> Evaluated;
    public event Action<ClientContext> OnNewContext;
    public event Action OnNewContextNoArg;

    public SessionClientContext()
    {
        // This subscription is released in Dispose.
        Config.GameHandle.ConfigChanged += HandleNewConfig;
    }

    public void SetSession(Session session)
    {
        this.session = session;
    }

    public void PushContext(ClientContext context)
    {
        // Removing before adding moves an existing context to the top, so each context appears at
        // most once. Invalidation and events fire even when it was already on top.
        ContextStack.Remove(context);
        ContextStack.Add(context);

        Logger.InfoCh("actions", "PushContext: " + Context);
        InvalidateContext();
        TriggerNewContext();
    }

    void TriggerNewContext()
    {
        if (OnNewContext != null)
            OnNewContext(Context);

        if (OnNewContextNoArg != null)
            OnNewContextNoArg();
    }

    public void RemoveContext(ClientContext context)
    {
        var index = ContextStack.IndexOf(context);

        if(index != -1) {
            ContextStack.RemoveAt(index);

            // Only removing the top entry reevaluates. With [A,B,C], removing C at index 2 leaves
            // a count of 2, which matches and triggers it; removing A at index 0 also leaves 2 and
            // changes nothing.
            if(ContextStack.Count == index) {
                InvalidateContext();
                TriggerNewContext();
            }
        }
    }

    public void HandleNewConfig()
    {
        // The decider is rebuilt lazily from Config.Shared.actionGroups on the next evaluation.
        decider = null;
    }

    public void InvalidateContext()
    {
        invalidateCountdown = 2;
        lastInvalidatedAt = ServerTime.Instance.GetCurrentTime();
    }

    public void Update()
    {
        // The countdown pauses while the transition is fading in or faded in. After an invalidate,
        // with no fade running, the first frame takes it from 2 to 1 and the second from 1 to 0,
        // which reevaluates.
        if(invalidateCountdown > 0
            && Transition.State != TranstionState.FadingIn
            && Transition.State != TranstionState.FadedIn) {
            invalidateCountdown--;
            if(invalidateCountdown == 0) {
                ReevaluateContext();
            }
        }
    }

    public bool IsContextValid()
    {
        // This is also true before any invalidation has happened.
        return invalidateCountdown == 0;
    }

    /// <summary>
    /// The decider gets the profile's previous tutorial group and the shared requirement context.
    /// For each action item it picks, the callback logs the requirement ids, tracks an analytics
    /// event with the group id and item index, and runs the actions. Without a profile and world,
    /// nothing is decided.
    /// </summary>
    public ActionSequence ReevaluateContext()
    {
    	Logger.InfoCh("actions", "ReevaluateContext: " + Context);
        LoadTimeProfiler.StartDebugRecord("tutorial-evaluate");
        if (decider == null) {
            decider = new ActionGroupDecider(Config.Shared.actionGroups);
        }

        if(PreEvaluate != null) {
            PreEvaluate();
        }

        ActionSequence sequence = null;
        var didTakeActions = false;

        if (session.Profile != null && session.Profile.World != null)
        {
            var previousGroup = (uint) session.Profile.Info.TutorialGroup;
            var reqContext = Session.Instance.RequirementContext;
            didTakeActions = decider.Decide(previousGroup, reqContext, (actionItem, group) => {
                var requirementString = actionItem.requirement == null ? string.Empty : actionItem.requirement.id;
                if (actionItem.requirementList != null && actionItem.requirementList.Count() > 0)
                    requirementString += "," + string.Join(",", actionItem.requirementList.Select(r => r.id).ToArray());

                Logger.InfoCh("actions", "Run actions (with requirement: " + requirementString + ")");
                var eventName = "tutorialgroup.action";
                var attributes = new Dictionary<string, string>();
                attributes.Add("ig_item_group", group.id);
                // Array.IndexOf gives -1 if the item is not in the group's array.
                attributes.Add("ig_item", Array.IndexOf(group.actionItems, actionItem).ToString());
                Analytics.TrackEvent(eventName, attributes);
                sequence = session.Actions.Run(actionItem.actions);
            });
        }

        // With no actions, the decider's last actions and the stored sequence are cleared. With
        // actions but no new sequence, the previous sequence is returned; otherwise the new one is
        // remembered.
        if (!didTakeActions) {
            decider.ClearLastActions();
            LastSequence = null;
        } else if (sequence == null) {
            Logger.DebugCh("actions", "Have actions, no sequence. Using previous one. TREX-2916");
            sequence = LastSequence;
        } else {
            LastSequence = sequence;
        }

        if(Evaluated != null) {
            // Listeners get a copy of the decider's last actions, or null when it has none.
            Evaluated(decider.LastActions == null ? null : decider.LastActions.ToList());
        }

        LoadTimeProfiler.EndDebugRecord("tutorial-evaluate");
        return sequence;
    }

    public void Dispose()
    {
        Config.GameHandle.ConfigChanged -= HandleNewConfig;
    }

    public bool Contains(Predicate<ClientContext> predicate)
    {
        return ContextStack.Exists(predicate);
    }
}
