/*
 * Presents the primary TileWorld in Unity as a single persistent object: LoadWorldView
 * instantiates it once, and later calls re-initialise it for each new primary world.
 * Initialisation runs as the PopulateTask coroutine, which in order rebuilds the entity view pool,
 * spawns the canvas background chosen by GetCanvasConfig, builds the model and projectile
 * factories, creates views for existing entities across several frames, and then subscribes to
 * later additions. Those additions are queued and turned into views in LateUpdate. Ready becomes
 * true only at the end of PopulateTask, and until then Update and FixedUpdate do nothing. Once
 * ready, FixedUpdate advances the world and WorldViewFilter by a fixed step, and Update eases
 * Time.timeScale toward a rate built from the world's entity tick rate and the modifiers folded by
 * RecalculateTickRate.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using com.torvinex.leaderboards;
using com.torvinex.presence;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.profiler;
using com.torvinex.storefront;

public class WorldView : BaseSceneView
{
	/// <summary>
	/// SetCanvasOffset writes this value as the world-space y of the view's root during FirstInit.
	/// </summary>
	public const float GROUND_OFFSET = -0.015625f;
    private const string PVE_ID = "pve-snow";
    private const string PVP_ID = "pvp";
    private const string HOME_ID = "home";
    /// <summary>
    /// PopulateTask preallocates this many views for battle worlds, and CANVAS_POOL_SIZE for
    /// peaceful ones; the pool grows past either size when it runs empty.
    /// </summary>
    private const int BATTLE_POOL_SIZE = 200;
    private const int CANVAS_POOL_SIZE = 100;

    /// <summary>
    /// Set once in FirstInit and used by LoadWorldView to choose between creating the view and
    /// reusing it; Current, by contrast, is set per population and cleared by ClearCurrent.
    /// </summary>
    private static WorldView Instance;

	public WorldGrid Grid;
	public WorldDeployabilityGrid DeployabilityGrid;
	public WorldDeployabilityAsset DeployabilityAsset;
	public CanvasHolePoker HolePoker;
	public Transform BackgroundTransform;
	private EntityModelFactory modelFactory;
	public ProjectileModelFactory ProjectileFactory;
	private Pool entityViewPool;
	private CombatTextOverlays combatTextOverlays;
    public bool DebugPaused;

    public static WorldView Current { get; private set; }
    public TileWorld World { get; private set; }
    public CanvasBackgroundSettings BackgroundSettings { get; private set; }
    
    public bool Ready { get; private set; }
	/// <summary>
	/// Target time scale while the world is paused; the shown code never changes it.
	/// </summary>
	private float pauseTickRate = 1f;
	/// <summary>
	/// Product computed by RecalculateTickRate; it stays 1 when no modifiers are registered.
	/// </summary>
	private float tickRate = 1f;
	/// <summary>
	/// Holds one amount per modifier type, so adding the same type again replaces its amount.
	/// </summary>
	private Dictionary<TickRateModifier, float> tickRateModifiers = new Dictionary<TickRateModifier, float>();
	/// <summary>
	/// Filled by the world's Added event and drained once per frame in LateUpdate.
	/// </summary>
	private List<TileEntity> entitiesPendingView = new List<TileEntity>();
	/// <summary>
	/// Starts at -1 so that the first ready Update recalculates, unless the entity tick rate
	/// happens to equal -1.
	/// </summary>
	private float previousEntityTickRate = -1f;
    private WorldDisplayBridgeHandler displayBridge;
    private GameObject canvasBackgroundObject;
    /// <summary>
    /// When the resolved background prefab equals this one, SpawnBackground keeps the existing
    /// background instead of reloading it.
    /// </summary>
    private UnityAsset lastCanvasAsset;
    /// <summary>
    /// Kept so that a later population can unsubscribe the previous director's visibility handler
    /// before it subscribes the new one.
    /// </summary>
    private CanvasDirector subscribedCanvasDirector;

	public bool ShuttleShouldDepart = true;
    
	private List<EntityView> EntityViews = new List<EntityView>();
    
    /// <summary>
    /// Registers a view for FindView; duplicates are not checked.
    /// </summary>
    public void AddEntityVew(EntityView view)
    {
        EntityViews.Add(view);
    }

    /// <summary>
    /// Removes only the first occurrence of the view; a view that was never added is ignored.
    /// </summary>
    public void RemoveEntityView(EntityView view)
    {
        int index = EntityViews.IndexOf(view);
        if (index != -1)
        {
            EntityViews.RemoveAt(index);
        }
    }

	/// <summary>
	/// Runs once, on the freshly instantiated prefab. Feature flags decide whether the
	/// deployability debug grid and asset are shown.
	/// </summary>
	void FirstInit()
    {
        Instance = this;
		
        if (DeployabilityGrid != null)
        {
            DeployabilityGrid.gameObject.SetActive(GameFeatures.Instance.Deploy_ShowGrid);
        }

        if (DeployabilityAsset != null)
        {
            DeployabilityAsset.gameObject.SetActive(GameFeatures.Instance.Deploy_ShowAsset);
        }

        if(Grid != null)
        {
            Grid.gameObject.SetActive(true);
        }

		SetCanvasOffset(transform);
        // We do this because we call destroy on the object and then use an Instace
        SubsequentInit();
    }

	/// <summary>
	/// Rebinds the view to whatever TileWorld.Primary currently is; it runs for every load after
	/// the first.
	/// </summary>
	private void SubsequentInit()
    {
        gameObject.SetActive(true);
        Ready = false;

        // A previous world that is no longer primary is told it has been demoted before the field
        // is overwritten.
        if (World != null && World != TileWorld.Primary)
        {
            World.OnDemotedFromPrimaryWorld();
        }
        
        World = TileWorld.Primary;
        // With no primary world, the error is reported and population never starts, so Ready stays
        // false and IsReady returns false.
        if (World == null)
        {
            App.Instance.Errors.Throw(new ErrorIncident(20, null, "Primary TileWorld not set for WorldView."));
			return;
        }
        
        Current = this;
        StartCoroutine(PopulateTask());
    }

    /// <summary>
    /// The order of steps matters: the factories must exist before entity views are created, and
    /// Ready is set only after everything is built.
    /// </summary>
    private IEnumerator PopulateTask()
    {
        if (_overlayUi != null)
        {
            Destroy(_overlayUi.gameObject);
            _overlayUi = null;
        }

        if (DeployabilityGrid != null)
        {
            DeployabilityGrid.WorldChanged();
        }

        if (DeployabilityAsset != null)
        {
            DeployabilityAsset.WorldChanged();
        }

        // The pool is rebuilt on every population, so the old pool object, together with whatever
        // it holds, is destroyed first.
        if (entityViewPool != null)
        {
            Destroy(entityViewPool.gameObject);
        }

        entityViewPool = Pool.Create(null, transform);
        entityViewPool.name = "EntityViewPool";
        entityViewPool.EmptyPoolPolicy = Pool.EEmptyPoolPolicy.Grow;
        entityViewPool.SmoothGrowth = true;
        entityViewPool.Constructor = instance => instance.gameObject.AddComponent<EntityView>();
        yield return entityViewPool.AllocateAsync(World.Setup.IsPeaceful ? CANVAS_POOL_SIZE : BATTLE_POOL_SIZE);

        if (displayBridge == null)
        {
            displayBridge = gameObject.AddComponent<WorldDisplayBridgeHandler>();
        }
        
        // The camera stays inactive while the scene is assembled and is re-enabled once the
        // display bridge has the world.
        if (Camera)
        {
            Camera.gameObject.SetActive(false);
        }

        if (GameFeatures.Instance.Display_Canvas)
        {
            LoadTimeProfiler.StartDebugRecord("canvas-bg");
            SpawnBackground();
            LoadTimeProfiler.EndDebugRecord("canvas-bg");
            yield return null;
        }

        yield return StartCoroutine(CreateModelFactory());
        yield return null;

        // Peaceful worlds whose defensive owner or faction is missing get no entity views at all.
        if (GameFeatures.Instance.Display_ViewEntities && !ShouldNotDisplayBecauseOfNoOwnerFaction())
        {
            var entities = World.Entities.Entities;
            int len = entities.Count;
            var lastTime = System.DateTime.Now;
            int frames = 0;
            for (int i = 0; i < len; i++)
            {
                OnEntityAdded(entities[i]);
                // The clock is read only on every tenth entity (i = 0, 10, 20, ...). If more than
                // 250 ms have passed since the previous read, the loop yields a frame and rereads
                // the count, because the list may have grown meanwhile.
                if (i % 10 == 0)
                {
                    var now = System.DateTime.Now;
                    if ((now - lastTime).TotalMilliseconds > 250) // blink of an eye
                    {
                        yield return null;
                        len = entities.Count;
                        ++frames;
                    }
                    // lastTime resets at each read, so the 250 ms is measured between reads, not
                    // from the last yield.
                    lastTime = now;
                }
            }

            if (frames > 0)
            {
                Logger.InfoCh("UI", "World view entities load took " + frames + " frames.");
            }

            // The subscription is made only after the initial pass, so entities created from then
            // on arrive through the queue instead.
            World.Entities.Added -= QueueEntityAdded; // it shouldn't be, but just in case
            World.Entities.Added += QueueEntityAdded;
        }

        displayBridge.SetWorld(World);
        
        if (Camera)
        {
            Camera.gameObject.SetActive(true);
        }
        
        if( GameFeatures.Instance.Battle_ShowCombatText )
        {
            if( combatTextOverlays != null )
            {
                combatTextOverlays.Destroy();
            }
            combatTextOverlays = new CombatTextOverlays();
        }
        
        // Before the new director is subscribed, the previous one is unsubscribed; the new
        // director is then told immediately that the view is visible.
        if (subscribedCanvasDirector != null)
        {
            OnVisibilityChange -= subscribedCanvasDirector.HandleVisibilityChange;
            subscribedCanvasDirector = null;
        }
        CanvasDirector canvasDirector = World.FindComponent<CanvasDirector>();
        if (canvasDirector != null)
        {
            OnVisibilityChange += canvasDirector.HandleVisibilityChange;
            subscribedCanvasDirector = canvasDirector;
            canvasDirector.HandleVisibilityChange(true);
        }
        
        Ready = true;
        WorldViewFilter.Reset();
        World.OnPromotedToPrimaryWorld();

        // Peaceful worlds enable the background's VFX canvas animations and battle worlds disable
        // them.
        if (World != null && World.Setup != null && BackgroundTransform != null)
        {
            GameObject vfxContainer = FindVfxContainer(BackgroundTransform);
            if (vfxContainer != null)
            {
                vfxContainer.SetActive(World.Setup.IsPeaceful);
            }
        }
    }    


    /*
     Since the 'VFX_Canvas' objects contain no direct mesh/renderer components, we need to search all over for them.
     (this is important because they contain animations which are extremely expensive to keep running while hidden,
     and they're only used in peaceful worlds)
     */
    GameObject FindVfxContainer(Transform containerTrans)
    {
        // Searches depth-first and checks each node before its children. A match is any object
        // whose name contains "vfx_canvas" in any letter case, and the first match found is
        // returned.
        if(containerTrans != null && containerTrans.gameObject != null) {
            if(containerTrans.gameObject.name.ToLower().Contains("vfx_canvas")) {
                return containerTrans.gameObject;
            }
        }
        
        foreach(Transform child in containerTrans) {
            GameObject result = FindVfxContainer(child);
            if(result != null) {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true only for a peaceful world that lacks a defensive owner or its faction; battle
    /// worlds always return false.
    /// </summary>
    bool ShouldNotDisplayBecauseOfNoOwnerFaction()
    {
        if (World != null && World.Setup != null && World.Setup.IsPeaceful
            && (World.DefensiveOwner == null || World.DefensiveOwner.Faction == null || World.DefensiveOwner.Faction == null))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Defaults to the home canvas, trying the shared config first and the baked config second. A
    /// peaceful world keeps home and is retained in memory. A replay of this profile's own defence
    /// keeps home without retention. Any other battle uses its campaign level's canvas, or the
    /// "pve-snow" canvas when that level has none, without retention; with no campaign level it
    /// falls back to the "pvp" canvas, which is retained. Example: a live battle that is not a
    /// campaign gives "pvp" with retainInMemory set to true.
    /// </summary>
    private static CanvasConfig GetCanvasConfig(TileWorld world, out bool retainInMemory)
    {
        CanvasConfig canvasConfig = Config.Shared.GetCanvaseById(HOME_ID) ?? Config.SharedBaked.GetCanvaseById(HOME_ID);
        retainInMemory = false;

        if (!world.Setup.IsPeaceful)
        {
            bool isReplay = world.Setup is ReplayWorldSetup;
            bool isMyDevice = world.Setup.Defender.Clide == Session.Instance.Profile.Clide;
            if (!isReplay || !isMyDevice)
            {
                CampaignLevel campaignLevel = null;
                if (isReplay)
                {
                    string campaignId = ((ReplayWorldSetup)world.Setup).resultTo.campaignId;
                    campaignLevel = campaignId == null ? null : Config.Shared.GetCampaignLevelById(campaignId);
                }
                else if (world.Setup is CampaignWorldSetup)
                {
                    CampaignWorldSetup cws = (CampaignWorldSetup)world.Setup;
                    // A campaign setup with no PlayerNode yields no level, so it takes the pvp
                    // branch below.
                    campaignLevel = cws.PlayerNode == null ? null : cws.Campaign;
                }

                if (campaignLevel != null)
                {
                    if (campaignLevel.canvas != null)
                    {
                        canvasConfig = campaignLevel.canvas;
                    }
                    else
                    {
                        canvasConfig = Config.Shared.GetCanvaseById(PVE_ID) ?? Config.SharedBaked.GetCanvaseById(PVE_ID);
                    }
                }
                else
                {
                    canvasConfig = Config.Shared.GetCanvaseById(PVP_ID) ?? Config.SharedBaked.GetCanvaseById(PVP_ID);
                    retainInMemory = true;
                }
            }
        }
        else
        {
            retainInMemory = true;
        }

        return canvasConfig;
    }

	void SpawnBackground()
	{
        bool retainInMemory;
        CanvasConfig canvasConfig = GetCanvasConfig(World, out retainInMemory);

        if (canvasConfig == null)
        {
            return;
        }
        
        if (ShouldNotDisplayBecauseOfNoOwnerFaction())
        {
            return;
        }

        // The faction-specific prefab for the defensive owner's faction takes priority over the
        // config's generic prefab.
        UnityAsset backgroundPrefabPointer = FactionUtils.Resolve(canvasConfig.factionPrefab, World.DefensiveOwner.Faction) ?? canvasConfig.prefab;
        
        // When the background is unchanged or absent, lightmaps are redeployed and the camera is
        // reconfigured, but nothing is reloaded.
        if (backgroundPrefabPointer == null || backgroundPrefabPointer == lastCanvasAsset)
        {
            LightmapCanister.Redeploy();
            if(Camera)
            {
                Camera.SetUpForWorldType(!World.Setup.IsPeaceful);
            }
            return;
        }

        lastCanvasAsset = backgroundPrefabPointer;
        if (canvasBackgroundObject != null)
        {
            Destroy(canvasBackgroundObject);
        }

        GameObject background = ResourceLoader.Instance.Load(backgroundPrefabPointer) as GameObject;

        if (background)
        {
            // Peaceful and pvp backgrounds are kept in the loader's pool under "canvas_" plus the
            // asset id.
            if (retainInMemory)
            {
                ResourceLoader.Instance.Pool.Retain("canvas_" + backgroundPrefabPointer.id, background);
            }
            
            canvasBackgroundObject = ResourceLoader.Instantiate(background) as GameObject;

            if (canvasBackgroundObject)
            {
				HolePoker = canvasBackgroundObject.GetComponent<CanvasHolePoker>();
				if (HolePoker)
				{
					HolePoker.transform.parent = transform;	
				}
                
                // Static-batches the background hierarchy once, right after it is instantiated.
                StaticBatchingUtility.Combine(canvasBackgroundObject);
                
                if(BackgroundTransform != null)
                {
                    canvasBackgroundObject.transform.parent = BackgroundTransform;

                    canvasBackgroundObject.transform.localPosition = Vector3.zero;
                }
                else
                {
                    canvasBackgroundObject.transform.parent = transform;
                }
                  
                Vector3 pos = canvasBackgroundObject.transform.localPosition;
                // Only the "decepticon" faction gets the lower y of -0.03125; every other
                // background sits at local y 0.
                if (World.DefensiveOwner.Faction != null && World.DefensiveOwner.Faction.id == "decepticon")
                {
                    pos.y = -0.03125f;
                }
                else
                {
                    pos.y = 0;
                }
                canvasBackgroundObject.transform.localPosition = pos;

                CanvasBackgroundSettings settings = canvasBackgroundObject.GetComponent<CanvasBackgroundSettings>();
                if (settings)
                {
					settings.Setup(canvasConfig);

					var bounds = settings.CameraBounds;
					// Hard camera bounds are applied only when both the x and y extents are
					// positive; otherwise the camera keeps its current bounds.
					if (bounds.extents.x > 0 && bounds.extents.y > 0)
					{
						Camera.SetHardBounds(bounds);
					}
				}
                else
                {
					// The settings component is added when the prefab lacks one, so
					// BackgroundSettings is set after every instantiated background.
					settings = canvasBackgroundObject.AddComponent<CanvasBackgroundSettings>();
				}
                BackgroundSettings = settings;
            }
        }

        if(Camera)
        {
			Camera.SetUpForWorldType(!World.Setup.IsPeaceful);
        }
	}

	/// <summary>
	/// The first call instantiates the "TileWorldRunner" resource, keeps it alive across scene
	/// loads and runs FirstInit. Later calls re-initialise the existing instance. If instantiation
	/// returns null, nothing happens.
	/// </summary>
	public static void LoadWorldView()
	{
		if (Instance == null)
        {
		    GameObject obj = Resources.Load("TileWorldRunner") as GameObject;
		    GameObject wv = ResourceLoader.Instantiate(obj) as GameObject;

		    if (wv != null)
		    {
		        DontDestroyOnLoad(wv);

		        WorldView wvWorld = wv.GetComponentInChildren<WorldView>();
		        wvWorld.FirstInit();
		    }
		}
		else
		{
		    Instance.SubsequentInit();
		}
	}

	/// <summary>
	/// Looks only in the shared config, with no baked fallback, and returns null when no home
	/// canvas is configured.
	/// </summary>
	public static Object LoadHomeCanvasPrefab()
	{
        CanvasConfig homeCanvasConfig = Config.Shared.GetCanvaseById(HOME_ID);
        if (homeCanvasConfig != null)
        {
            UnityAsset homeCanvasPrefab = homeCanvasConfig.prefab;
            return ResourceLoader.Instance.Load(homeCanvasPrefab) as GameObject;
        }

        return null;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Restores Time.timeScale to 1 so that a disabled view leaves no speed-up or slow-down
		// behind.
		RevertTickRate();
	}

	/// <summary>
	/// Besides resetting the tick rate, this stops listening for entity additions, demotes the
	/// world, turns off desaturation and tears down the combat text overlays.
	/// </summary>
	protected override void OnDestroy()
	{
		RevertTickRate();
		if (World != null && World.Entities != null)
        {
			World.Entities.Added -= QueueEntityAdded;
			World.OnDemotedFromPrimaryWorld();
		}
		
		Desaturation.SetDesaturationEnabled(false);

		if (combatTextOverlays != null)
		{
			combatTextOverlays.Destroy();
		}
		base.OnDestroy();
	}

    /// <summary>
    /// This UI blocking operation forces the app to preload required bundles before the primary world is found.
    /// </summary>
    /// <param name="primary">the presumptive primary world</param>
    /// <param name="onProgress">callback for completions</param>
    /// <returns></returns>
    public static IEnumerator PreLoadBundlesTask(TileWorld primary, System.Action<float, float, string> onProgress = null)
    {
        List<string> assetBundleNames = primary.GetBundlesToLoad().ToList();
        bool retainInMemory;
        // Uses the same canvas choice and prefab resolution as SpawnBackground, so the bundle
        // needed by the background is the one preloaded; unlike SpawnBackground, it tolerates a
        // missing defensive owner.
        CanvasConfig canvasConfig = GetCanvasConfig(primary, out retainInMemory);
        UnityAsset worldAsset = null;
        if (canvasConfig != null)
        {
            worldAsset = FactionUtils.Resolve(canvasConfig.factionPrefab, primary.DefensiveOwner == null ? null : primary.DefensiveOwner.Faction) ??  canvasConfig.prefab;
        }
        if (worldAsset != null)
        {
            assetBundleNames.Add(ResourceLoader.Instance.GetBestMatchAssetBundleName(worldAsset.id));
        }
        
        //preload store bundles
        if (Session.HasProfile)
        {
            FactionConfig factionConfig = Session.Instance.Profile.Faction.Faction;
            FactionUtils.GetPreloadAssetBundleNames(factionConfig, assetBundleNames);
        }
        
        // Distinct drops bundle names collected more than once from the world, the canvas and the
        // store.
        yield return ResourceLoader.Instance.LoadBundlesAsync(assetBundleNames.Distinct().ToArray(), onProgress); //no need for use of ui wrapper, it just loads up the world behind the loading screen
    }

    /// <summary>
    /// Unity's bool conversion also treats a destroyed Current as absent.
    /// </summary>
    public static bool IsReady()
    {
        return Current && Current.Ready;
    }

    public static void ClearCurrent()
    {
        if (Current)
        {
            // Stopping the coroutines keeps an unfinished PopulateTask from later setting Ready on
            // a view that is no longer current.
            Current.StopAllCoroutines();
        }
        Current = null;
    }

    /// <summary>
    /// Replaces both factories on every population. Model registration runs only when the feature
    /// flag and the world setup both allow it, and it runs behind a quick-load transition that is
    /// released afterwards.
    /// </summary>
    IEnumerator CreateModelFactory()
	{
	    if (modelFactory != null)
	    {
	        Destroy(modelFactory.gameObject);
	    }

		GameObject factoryGO = new GameObject("EntityModelFactory");
	    factoryGO.transform.parent = transform;
	    modelFactory = factoryGO.AddComponent<EntityModelFactory>();
	    modelFactory.gameObject.transform.parent = transform;
        
		if (GameFeatures.Instance.Display_ViewRegisterModels && World.Setup.ShouldViewRegisterModels())
        {
            Transition.Lock transitionLock = Transition.Show(TransitionType.QuickLoad);
            
            yield return modelFactory.RegisterPreBattle(World);

            // Called from PopulateTask, Ready is still false at this point, so one frame always
            // passes between the pre-battle and battle registrations.
            if (!IsReady())
            {
                yield return null;
            }
            
            yield return modelFactory.RegisterBattle(World);
            
            transitionLock.Release();
        }
        
		if (ProjectileFactory != null)
        {
			Destroy(ProjectileFactory.gameObject);
			ProjectileFactory = null;
        }

		GameObject projectileFactoryGo = new GameObject("ProjectileModelFactory");
		ProjectileFactory = projectileFactoryGo.AddComponent<ProjectileModelFactory>();
		ProjectileFactory.transform.SetParent(transform);
	}

    public Vector3 GetGroundPointFromScreenCenter()
    {
    	// Both ground-point helpers pass the camera's underlying Unity camera to TileViewUtils.
    	return TileViewUtils.GetGroundPointFromScreenCenter(Camera.theCamera);
	}
    
   	public Vector3 GetGroundPointFromScreen(Vector3 pos, float heightOffset = 0.0f)
   	{
    	return TileViewUtils.GetGroundPointFromScreen(Camera.theCamera, pos, heightOffset);
	}

    /// <summary>
    /// Defers view creation to LateUpdate instead of building views inside the world's event
    /// callback.
    /// </summary>
    private void QueueEntityAdded(TileEntity entity)
    {
		entitiesPendingView.Add(entity);
	}

	private void OnEntityAdded(TileEntity entity)
	{
        // with some flags enabled, artifacts (for example) don't appear until they are available
        if (!entity.ViewRepresentable)
        {
            return;
        }
        
        // With pooling on, a pooled object is reused and renamed to the template id; without it, a
        // new GameObject is created under this view.
        if (GameFeatures.Instance.Features_EntityViewPooling)
        {
            PooledObject go = entityViewPool.Get();
			if (go != null)
			{
                go.name = ConfigUtils.GetId(entity.Template);
                EntityView view = go.GetComponent<EntityView>();
                if (view != null)
                {
                    view.SetEntity(entity);	
                }
            }
		}
		else
		{
            GameObject go = new GameObject(ConfigUtils.GetId(entity.Template));
            go.transform.parent = transform;
            EntityView view = go.AddComponent<EntityView>();
            view.SetEntity(entity);
		}
	}

    /// <summary>
    /// Linear scan that skips destroyed or null entries and returns the first view bound to the
    /// entity.
    /// </summary>
    public EntityView FindView(TileEntity tileEntity)
    {
        for (int i = 0, len = EntityViews.Count; i < len; i++)
        {
            var entityView = EntityViews[i];
            if (entityView != null && entityView.Entity == tileEntity)
            {
                return entityView;
            }
        }

        return null;
    }

    /// <summary>
    /// Arrival and departure are handed to the world's session, which yields the actual transition
    /// steps.
    /// </summary>
    public override IEnumerator OnViewArrival(SceneFlightPlan flightPlan)
    {
        return World.WorldSession.OnWorldViewArrival(this, flightPlan);
    }
    
    public override IEnumerator OnViewDeparture(SceneFlightPlan flightPlan)
    {
        return World.WorldSession.OnWorldViewDepature(this, flightPlan);
    }

    void Update()
    {
        if (!Ready)
        {
            return;
        }

		if (World != null)
		{
			// needed so that we don't change the tick rate per update if the defender changes the tick rate
			if (World.EntityTickRate != previousEntityTickRate)
			{
				RecalculateTickRate();
                previousEntityTickRate = World.EntityTickRate;
			}

			// we want to use tickrate * entity tick rate due to TWO separate entity tick rate issues
			// entity tick rate = 0.25, main loop tick rate = 4.0
			// and entity tick rate 4.0, main loop rate = 0.25
			// the lerp was not keeping up with what ever modifier tick rate we had, so we need to modify off the full tickrate.
			float targetTime = World.Paused ? pauseTickRate : tickRate * (World.Paused ? 1f : World.EntityTickRate);
			
			// here we scale our fixedDelta time to the main loop, so that our phsycis FPS stay synchronized.
			float physicsScaleTarget = 0.06666667f *  //0.06666667 = fixedDeltaTime from system settings
				(World.Paused ? pauseTickRate : World.EntityTickRate);


			if (Time.timeScale != targetTime)
			{
				// Each frame closes one eighth of the remaining gap. Going from 1 toward 2, the
				// scale reads 1.125, then about 1.234, and so on.
				var time = LerpWithFinish(Time.timeScale, targetTime, 0.125f);
				Time.timeScale = time;
                var phyTime = LerpWithFinish( Time.fixedDeltaTime, physicsScaleTarget, 0.125f);
                Time.fixedDeltaTime = phyTime;
            }
		}
	}

	void LateUpdate()
	{
		// call OnEntityAdded on any entity we have attached but not created a view for
		for (int i = 0; i < entitiesPendingView.Count; i++)
		{
            OnEntityAdded( entitiesPendingView[i]);
		}
		entitiesPendingView.Clear();
	}

	/// <summary>
	/// Moves source by ratio times the gap. When that step is too small to change the float, the
	/// result snaps to target, so repeated calls end exactly on target and the equality checks in
	/// Update stop firing.
	/// </summary>
	private static float LerpWithFinish(float source, float target, float ratio)
	{
		if (source != target)
		{
			float delta = (target - source) * ratio;
			
			float number = source + delta;
			if (number != source)
			{
				source = number;
			}
			else
			{
				source = target;
			}
        }
		return source;
	}

	public void RevertTickRate()
    {
		// Once the modifiers are cleared, RecalculateTickRate never reads World, so this is usable
		// even before any world is bound.
		tickRateModifiers.Clear();
		RecalculateTickRate();
        Time.timeScale = 1f;
	}

    void OnApplicationPause(bool paused)
    {
        if (World != null)
        {
            World.WorldSession.RecordInteractionLog(paused ? "APP PAUSE" : "APP RESUME");
        }
    }
    
	/// <summary>
	/// The filter is drained before each world step, and the world always advances by the same
	/// fixed 0.06666667 per call.
	/// </summary>
	void FixedUpdate()
	{
        if (World == null || !Ready)
        {
            return;
        }
        
		WorldViewFilter.Tick();
		World.Tick(0.06666667f);
	}

	/// <summary>
	/// Setting an existing type replaces its amount; the rate is recalculated immediately.
	/// </summary>
	public void AddTickRateMultiplier(TickRateModifier tickType, float amount)
	{
		tickRateModifiers[tickType] = amount;
		RecalculateTickRate();
	}

	/// <summary>
	/// Removing a type that is not present only triggers a recalculation.
	/// </summary>
	public void RemoveTickRateMultiplier(TickRateModifier tickType)
	{
		if (tickRateModifiers.ContainsKey(tickType))
		{
			tickRateModifiers.Remove(tickType);
		}
		RecalculateTickRate();
	}

	public void RemoveAllTickRateMultipliers()
	{
		tickRateModifiers.Clear();
		RecalculateTickRate();
	}

	/// <summary>
	/// Keeps the largest modifier above 1 in slowerTr and the smallest at or below 1 in fasterTr,
	/// then multiplies the two. A modifier is first divided by the entity tick rate when that rate
	/// lies on the same side of 1. Example: a modifier of 8 with entity rate 4 becomes 2, giving
	/// tickRate 2. A modifier of 2 with entity rate 4 becomes 0.5, fails the check against 1 and is
	/// ignored, giving tickRate 1.
	/// </summary>
	private void RecalculateTickRate()
	{
		float fasterTr = 1f;
		float slowerTr = 1f;
		foreach (var tickRateKvp in tickRateModifiers)
		{
			if (tickRateKvp.Value > 1f)
			{
				float fast = tickRateKvp.Value;
				if (World.EntityTickRate > 1f)
				{
					fast = fast / World.EntityTickRate;
				}

				if (fast > slowerTr)
				{
					slowerTr = fast;	
				}
			}
			else
			{
				float slow = tickRateKvp.Value;
				if (World.EntityTickRate < 1f)
				{
					slow = slow / World.EntityTickRate;
				}

				if (slow < fasterTr)
				{
					fasterTr = slow;	
				}
			}
		}

		tickRate = fasterTr * slowerTr;
	}

	public float GetTickRate()
	{
		return tickRate;
	}

	/// <summary>
	/// Changes only the world-space y and leaves x and z as they are.
	/// </summary>
	private void SetCanvasOffset(Transform t)
	{
		var pos = t.position;
        pos.y = GROUND_OFFSET;
        t.position = pos;
    }
}
