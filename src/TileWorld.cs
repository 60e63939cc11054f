/*
 * Builds a tile-based world from a WorldSetup, hosts a list of components and drives them one tick
 * at a time. The constructor checks the setup, creates the factory and session types by
 * reflection, registers the built-in components in a fixed order, lets the setup attach its own,
 * then fills entities from the layout and tells every component. Tick runs each component in
 * registration order unless either pause flag is set, with WithinEngine true around the work. The
 * world also tracks a single running technique that changes other entities' tick rate, each
 * building's share of castle damage, and deployed tile positions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using valvivex;
using UnityEngine;
using Object = UnityEngine.Object;

public class TileWorld
{
	public static TileWorld Primary;

	public readonly WorldDeterminism Determinism = new WorldDeterminism();
	/// <summary>
	/// Created with this world passed in, while UnSyncedRandom below is created with null.
	/// </summary>
	public readonly TileRandom Random;
	public readonly TileRandom UnSyncedRandom;
	public readonly EntityFactory Factory;

	public readonly TileMap Tiles = new TileMap();

	public readonly AbilityCaster AbilitiesCaster = new AbilityCaster();
	public readonly EffectsFactory EffectsCaster = new EffectsFactory();
	
	public readonly WorldSession WorldSession;
	public readonly TileWorldEntityDecollider Decollider = new TileWorldEntityDecollider();

	/// <summary>
	/// Order matters: ticks and promotion walk this list forward, demotion walks it backward, and
	/// FindComponent returns the earliest match.
	/// </summary>
	public readonly List<TileWorldComponent> Components = new List<TileWorldComponent>();
	public readonly WorldTriggers Triggers = new WorldTriggers();
	public readonly WorldEntities Entities = new WorldEntities();
	public readonly InputProcessor InputProcessor = new InputProcessor();
	public readonly WorldInputs Inputs = new WorldInputs();
	public readonly WorldDisplayBridge DisplayBridge = new WorldDisplayBridge();
	public readonly DeployabilityMap DeployMap = new DeployabilityMap();
	public readonly WorldLineOfSightTracker LineOfSightTracker = new WorldLineOfSightTracker();
	public readonly WorldTasksRunner TaskRunner = new WorldTasksRunner();
	public readonly WorldEntityOwners Owners = new WorldEntityOwners();

	/// <summary>
	/// These four are filled by Add when a registered component has the matching type; a later
	/// component of the same type overwrites the slot.
	/// </summary>
	public WorldAttackerState AttackerState { get; private set; }
	public InputProvider InputProvider { get; private set; }
	public BattleDirector BattleDirector { get; private set; }
	public WorldEditor Editor { get; private set; }

	/// <summary>
	/// True while the constructor runs and inside each unpaused tick, false otherwise.
	/// </summary>
	public bool WithinEngine { get; private set; }

	public WorldSetup Setup { get; private set; }
	public BattleWorldSetup BattleSetup
	{
		get { return this.Setup as BattleWorldSetup; }
	}
	

	/// <summary>
	/// Incremented only after all components have ticked, so components see the same number for the
	/// whole tick; UpdatePreTickInfo multiplies it into the derived server time.
	/// </summary>
	public uint TickNumber;
	public float AppTimeAtTick;
	public DateTime ServerTimeAtTick;

	private bool _paused;
	/// <summary>
	/// PauseChanged fires only on a real change and reports the combined state, so clearing this
	/// flag still reports true while PausedForDialog is set.
	/// </summary>
	public bool Paused
	{
		get { return _paused; }
		set
		{
			if(_paused != value)
			{
				_paused = value;
				if (this.PauseChanged != null)
				{
					this.PauseChanged(_paused || _pausedForDialog);
				}
			}
		}
	}

	private bool _pausedForDialog;
	public bool PausedForDialog
	{
		get { return _pausedForDialog; }
		set
		{
			if (_pausedForDialog != value)
			{
				_pausedForDialog = value;
				if (this.PauseChanged != null)
				{
					this.PauseChanged(_paused || _pausedForDialog);
				}
			}
		}
	}
	
	public float TickDeltaTime;
	
	public event Action<bool> PauseChanged;

	/// <summary>
	/// Owner index 0 is the defending side and index 1 the offensive side.
	/// </summary>
	public EntityOwner DefensiveOwner
	{
		get { return this.Owners.GetOwner(0); }
	}

	public EntityOwner OffensiveOwner
	{
		get { return this.Owners.GetOwner(1); }
	}

	/// <summary>
	/// A count above 1 means index 1 exists, so OffensiveOwner can be read without going out of
	/// range.
	/// </summary>
	public bool HasOffensiveOwner()
	{
		return (this.Owners != null && this.Owners.AllOwners.Count > 1);
	}
	
	private TileEntity techniqueEntity;
	/// <summary>
	/// Mirrors the rate last applied to all entities; 1 means normal speed.
	/// </summary>
	public float EntityTickRate = 1f;
	/// <summary>
	/// Computed once at the end of construction and read by
	/// DoDamageToStrongholdForDestroyedBuilding.
	/// </summary>
	private float ratioDamageToStronghold;
	private List<TilePosition> deployedPositions;

	public TileWorld(WorldSetup setup)
	{
		Logger.InfoCh("tileworld", "Creating new tileworld " + this.GetHashCode().ToString("X"));

		if (setup == null)
		{
			throw new Exception("TileWorld requires WorldSetup.");
		}
		// IsSubclassOf is false for the type itself, so EntityFactory itself is rejected and only
		// a derived type passes; the same holds for WorldSession.
		if (setup.Factory == null || !setup.Factory.IsSubclassOf(typeof (EntityFactory)))
		{
			throw new Exception("TileWorld.Setup.Factory requires EntityFactory type.");
		}
		if (setup.WorldSession == null || !setup.WorldSession.IsSubclassOf(typeof(WorldSession)))
		{
			throw new Exception("TileWorld.Setup.WorldSession requires WorldSession type.");
		}
		
		TileLogger.Enabled = !Session.IsHeadless && DeviceSettings.TileLogger;
		this.Setup = setup;

		this.WithinEngine = true;
		
		this.Factory = (EntityFactory) Activator.CreateInstance(setup.Factory);
		this.WorldSession = (WorldSession) Activator.CreateInstance(setup.WorldSession);
		
		this.Random = new TileRandom(this);
		this.UnSyncedRandom = new TileRandom(null);
		// Setup must already be assigned because this reads StartingServerTimeStamp; with
		// TickNumber 0 the derived server time equals the starting stamp.
		this.UpdatePreTickInfo(0f);

		this.Add(this.WorldSession);
		this.Add(this.Determinism);
		this.Add(this.Factory);
		this.Add(this.Tiles);
		this.Add(this.Inputs);
		this.Add(this.AbilitiesCaster);
		this.Add(this.EffectsCaster);
		this.Add(this.Entities);
		this.Add(this.Owners);
		this.Add(this.Decollider);
		this.Add(this.InputProcessor);
		this.Add(this.DisplayBridge);
		this.Add(this.DeployMap);
		this.Add(this.TaskRunner);
		// Peaceful setups never get a line-of-sight tracker, so FindComponent for it returns null
		// there.
		if (this.Setup != null && !this.Setup.IsPeaceful)
		{
			this.Add(this.LineOfSightTracker);
		}
		if (this.WorldSession.CanRecordLogs)
		{
			this.WorldSession.RecordLog("V{0} E{1} C{2}", "0.20.0.8935", 8, Config.WorldConfig.battleConfigVersion);
			if (this.Setup.Layout != null)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					this.Setup.Layout.ToStream(ms, 128);
					// The stream must be rewound after writing, or ComputeHash would start at the
					// end and hash no bytes.
					ms.Position = 0;

					System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
					byte[] checksum = md5.ComputeHash(ms);

					// Each of the 16 MD5 bytes becomes two lowercase hex digits, giving a
					// 32-character string.
					System.Text.StringBuilder sb = new System.Text.StringBuilder(checksum.Length * 2);
					for (int c = 0; c < checksum.Length; c++)
						sb.Append(checksum[c].ToString("x2"));

					this.WorldSession.RecordLog("L{0}", sb);
				}
			}
		}
		// Setup components are added after the built-ins and before Triggers, so Triggers ticks
		// after all of them.
		setup.AttachWorldComponents(this);
		this.Add(this.Triggers);

		if (this.Setup.Layout != null)
		{
			// Entities are created only after every component is registered, so components already
			// have their world when population happens.
			this.Factory.PopulateFromLayoutTO(this.Setup.Layout);
		}

		if (this.Setup.Raidable != null)
		{
			this.Factory.ApplyRaidableResources(this.Setup.Raidable);
		}
		
		this.RecordRaidablesInLog();

		// Runs in registration order once all initial entities exist.
		this.Components.ForEach(delegate(TileWorldComponent c)
		{
			c.InitialEntitiesPopulated();
		});

		// Must follow population because it counts the entities just created.
		this.CalculateNumberOfBuildingsThatContributeToStrongholdDamage();

		this.WithinEngine = false;
	}

	/// <summary>
	/// Writes one "RG" line per resource template, even when both sums are zero. For each template
	/// it adds that resource's amount across Mine buildings and across Storage buildings, skipping
	/// null buildings and buildings without that resource; two mines holding 100 and 50 and one
	/// storage holding 300 give "RG M150 S300".
	/// </summary>
	private void RecordRaidablesInLog()
	{
		if (this.WorldSession.CanRecordLogs)
		{
			this.WorldSession.RecordLog("TE{0} U{1} W{2}", this.Entities.Entities.Count, this.Factory.GetLastUniqueIndex(), this.Factory.GetLastWeakIndex());
			if (!this.Setup.CanHaveUpgradingState)
			{
				this.WorldSession.RecordLog("noupgrades");
			}

			if (this.Setup.Raidable != null)
			{
				foreach (ResourceTemplate resourceType in Config.Shared.resourceTemplates)
				{
					int minersTotal = 0;
					int silosTotal = 0;

					foreach (RaidableBuildingTO building in this.Setup.Raidable.buildings)
					{
						if (building == null)
						{
							continue;
						}

						Resource resource = ArrayUtils.Find(building.resource, r => r != null && r.type == resourceType.type);

						if (resource != null)
						{
							if (building.type == RaidableBuildingTO.RaidableBuildingType.Mine)
							{
								minersTotal += resource.amount;
							}

							if (building.type == RaidableBuildingTO.RaidableBuildingType.Storage)
							{
								silosTotal += resource.amount;
							}
						}
					}

					this.WorldSession.RecordLog("RG M{0} S{1}", minersTotal, silosTotal);
				}
			}
		}
	}

	/// <summary>
	/// A component already in the list is logged and ignored. SetWorld throws if the component
	/// already belongs to another world, after it has been appended to this list.
	/// </summary>
	public void Add(TileWorldComponent tileWorldComponent)
	{
		if (!this.Components.Contains(tileWorldComponent))
		{
			this.Components.Add(tileWorldComponent);

			if (tileWorldComponent is WorldAttackerState)
			{
				this.AttackerState = tileWorldComponent as WorldAttackerState;
			}

			if (tileWorldComponent is InputProvider)
			{
				this.InputProvider = tileWorldComponent as InputProvider;
			}

			if (tileWorldComponent is BattleDirector)
			{
				this.BattleDirector = tileWorldComponent as BattleDirector;
			}

			if (tileWorldComponent is WorldEditor)
			{
				this.Editor = tileWorldComponent as WorldEditor;
			}

			tileWorldComponent.SetWorld(this);
		}
		else
		{
			Logger.Error(20, "TileWorldComponent already added: " + tileWorldComponent);
		}
	}

	/// <summary>
	/// Skips the typed slots and the error log, so a component added this way never becomes
	/// AttackerState, InputProvider, BattleDirector or Editor.
	/// </summary>
	public void AddWithoutHelpers(TileWorldComponent tileWorldComponent)
	{
		if (!this.Components.Contains(tileWorldComponent))
		{
			this.Components.Add(tileWorldComponent);

			tileWorldComponent.SetWorld(this);
		}
	}

	/// <summary>
	/// Returns the first component in registration order that is a T, or null if none is.
	/// </summary>
	public T FindComponent<T>() where T : TileWorldComponent
	{
		for(int i = 0, imax = this.Components.Count; i < imax; i++)
		{
			TileWorldComponent twc = this.Components[i];

			if (twc is T)
			{
				return (T)twc;
			}
		}

		return null;
	}

	/// <summary>
	/// T may be any class or interface; imax is read once, so components added from inside the
	/// callback are not visited.
	/// </summary>
	public void ForEachComponent<T>(Action<T> callback) where T : class
	{
		for (int i = 0, imax = this.Components.Count; i < imax; i++)
		{
			TileWorldComponent twc = this.Components[i];
			if (twc is T)
			{
				callback(twc as T);
			}
		}
	}

	/// <summary>
	/// A paused tick returns before anything changes, so TickNumber and the pre-tick times stay as
	/// they were.
	/// </summary>
	public void Tick(float deltaTime)
	{
		if (this._paused || this._pausedForDialog)
		{
			return;
		}

		Logger.ProhibitLogger(delegate
		{
			this.WithinEngine = true;

			this.TickDeltaTime = deltaTime;
			this.UpdatePreTickInfo(deltaTime);

			this.TickComponents(deltaTime);

			this.TickNumber++;

			this.WithinEngine = false;
		});
	}

	/// <summary>
	/// With a starting stamp, server time is start plus deltaTime times TickNumber, scaled by 1000;
	/// start 1,000,000, deltaTime 0.05 and TickNumber 20 give 1,001,000. This equals elapsed time
	/// only while deltaTime stays constant. Without a stamp the current server time is used.
	/// </summary>
	private void UpdatePreTickInfo(float deltaTime)
	{
		if (this.Setup.StartingServerTimeStamp > 0)
		{
			long serverStamp = (long)(this.Setup.StartingServerTimeStamp + deltaTime * this.TickNumber * 1000f);
			this.ServerTimeAtTick = DateUtils.UnixTimeStampToDateTime(serverStamp);
		}
		else
		{
			this.ServerTimeAtTick = ServerTime.Instance.GetCurrentTime();
		}
		// Headless runs use wall-clock Unix seconds instead of Unity's Time.time.
		this.AppTimeAtTick = !Session.IsHeadless ? Time.time : DateUtils.DateTimeToUnixTimestampFloat(DateTime.UtcNow);
	}

	private void TickComponents(float deltaTime)
	{
		for (int i = 0, imax = this.Components.Count; i < imax; i++)
		{
			this.Components[i].Tick(deltaTime);
		}
	}

	public void OnPromotedToPrimaryWorld()
	{
		for (int i = 0, imax = this.Components.Count; i < imax; i++)
		{
			this.Components[i].OnPromotedToPrimaryWorld();
		}
	}

	/// <summary>
	/// Reverse order means later-registered components are notified before the ones they were added
	/// after.
	/// </summary>
	public void OnDemotedFromPrimaryWorld()
	{
		for (int i = this.Components.Count - 1; i >= 0; i--)
		{
			this.Components[i].OnDemotedFromPrimaryWorld();
		}
	}
	
	/// <summary>
	/// Buildings missing from the replay's survivors are treated as at 0 percent. Damaged ones get
	/// health of percentage times MaxHealth, at least 0.1, and start repairing: MaxHealth 200 at
	/// 0.4 gives 80, and a missing building gets 0.1. Buildings at full health are untouched.
	/// </summary>
	public void NotifyBuildingsOfLastAttack(BattleReplayTO battleReplay)
	{
		if (battleReplay == null)
		{
			return;
		}
		
		this.Entities.ForEachTargetableBuilding(delegate (EntityBuilding building)
		{
			SurvivingBuildingTO surviving = ArrayUtils.Find(battleReplay.survivingBuildings, b => b.buildingId == building.Entity.Id.ToString());
			if (surviving == null || surviving.healthPercentage < 1f)
			{
				float healthPercentage = surviving == null ? 0f : surviving.healthPercentage;
				building.Status.SetHealth(Mathf.Max(0.1f, healthPercentage * building.Status.MaxHealth));
				building.Status.StartTask(building.Status.Repair());
			}

			return true;
		});
	}

	/// <summary>
	/// The loop keeps overwriting, so the last matching offensive troop in entity order is
	/// returned, or null.
	/// </summary>
	public TileEntity GetOffensiveTroopById(string templateId)
	{
		TileEntity entity = null;
		foreach (TileEntity e in this.Entities.Entities)
		{
			if (e.TemplateAsTroop != null && e.TemplateAsTroop.id == templateId && e.Owner == this.OffensiveOwner)
			{
				entity = e;
			}
		}
		return entity;
	}

	/// <summary>
	/// Same search as GetOffensiveTroopById but keyed by the template; a null troop returns null.
	/// </summary>
	public TileEntity GetUniqueEntityForTroopButton(TroopTemplate troop)
	{
		EntityOwner offenser = this.OffensiveOwner;

		TileEntity entity = null;

		if (troop != null)
		{
			foreach (TileEntity e in this.Entities.Entities)
			{
				if (e.TemplateAsTroop != null && e.TemplateAsTroop.id == troop.id && e.Owner == offenser)
				{
					entity = e;
				}
			}
		}

		return entity;
	}

	/// <summary>
	/// Only takes effect when no technique is recorded or MayDeployTechnique allows another. Since
	/// techniqueEntity must be null here, a second allowed technique is still only warned about.
	/// Other entities slow down only when the feature is enabled and the entity is offensive.
	/// </summary>
	public void EntityStartedTechnique(TileEntity entity)
	{
		if (this.MayDeployTechnique() && this.techniqueEntity == null)
		{
			this.techniqueEntity = entity;
			if (GameFeatures.Instance.Technique_TickRateEnabled && entity.Owner == this.OffensiveOwner)
			{
				this.SetTickRateForAllEntitiesExcept(GameFeatures.Instance.Technique_TickRate, entity);
			}
		}
		else
		{
			Logger.Warn(new object[]{entity + " attempted to start technique but " + this.techniqueEntity + " was already in progress"});
		}
	}

	/// <summary>
	/// Only the entity holding the technique can end it; any other caller is ignored. Ending always
	/// restores all rates to 1.
	/// </summary>
	public void EntityEndedTechnique(TileEntity entity)
	{
		if (entity == this.techniqueEntity)
		{
			this.techniqueEntity = null;
			this.ResetTickRateForAllEntities();
		}
	}

	public bool IsTechniqueActive()
	{
		return (this.techniqueEntity != null);
	}

	/// <summary>
	/// With a technique active, another is allowed only when both the one-at-a-time and tick-rate
	/// features are off.
	/// </summary>
	public bool MayDeployTechnique()
	{
		if (!this.IsTechniqueActive())
		{
			return true;
		}

		return (!GameFeatures.Instance.Technique_OneAtATime && !GameFeatures.Instance.Technique_TickRateEnabled);
	}

	/// <summary>
	/// Every entity gets the rate, then the exempt entity is set back to 1; a null entity exempts
	/// none.
	/// </summary>
	private void SetTickRateForAllEntitiesExcept(float tickRate, TileEntity entity)
	{
		foreach (TileEntity worldEntity in this.Entities.Entities)
		{
			worldEntity.TickRate = tickRate;
		}

		if (entity != null)
		{
			entity.TickRate = 1f;
		}

		this.EntityTickRate = tickRate;
	}

	private void ResetTickRateForAllEntities()
	{
		this.SetTickRateForAllEntitiesExcept(1f, null);
	}

	/// <summary>
	/// Counts defensive-owner buildings that are targetable, have defensiveValue above 0, and are
	/// neither the castle nor a wall.
	/// </summary>
	private void CalculateNumberOfBuildingsThatContributeToStrongholdDamage()
	{
		int contributingCount = 0;

		List<TileEntity> entities = this.Entities.Entities;
		TileEntity castle = this.Entities.FindCastle();

		foreach (TileEntity entity in entities)
		{
			if (entity.Owner == this.DefensiveOwner && entity != castle && entity.TemplateAsBuilding != null && !EntityConfigUtils.IsWall(entity.TemplateAsBuilding) && entity.TemplateAsBuilding.defensiveValue > 0 && entity.Targetable)
			{
				contributingCount++;
			}
		}

		float nrBuildingsThatDealDamageToTheStronghold = contributingCount;
		float strongholdDamageRatio = Config.Shared.battleConfig.strongholdDamageRatio;

		// Each counted building's fall takes an equal share of the configured ratio off the
		// castle. With a ratio of 0.5 and 10 counted buildings each fall deals 0.05. With zero
		// counted buildings no share is dealt.
		this.ratioDamageToStronghold = nrBuildingsThatDealDamageToTheStronghold > 0f ? strongholdDamageRatio / nrBuildingsThatDealDamageToTheStronghold : 0f;
	}

	/// <summary>
	/// Does nothing when no building counted, or when the castle is missing or removed.
	/// </summary>
	public void DoDamageToStrongholdForDestroyedBuilding()
	{
		if (this.ratioDamageToStronghold > 0f)
		{
			TileEntity entity = this.Entities.FindCastle();
			if (entity != null && !entity.IsRemoved)
			{
				entity.Status.DoRatioDamage(this.ratioDamageToStronghold, Config.Shared.battleConfig.strongholdDamageMinThreshold);
			}
		}
	}

	/// <summary>
	/// Linear scan; returns false before any troop was recorded.
	/// </summary>
	public bool HasDeployedAt(int x, int y)
	{
		if (this.deployedPositions != null)
		{
			foreach (TilePosition deployedPosition in this.deployedPositions)
			{
				if (deployedPosition.x == x && deployedPosition.y == y)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// The list is created on first use and accepts duplicate positions.
	/// </summary>
	public void RecordTroopDeployedAt(int x, int y)
	{
		if (this.deployedPositions == null)
		{
			this.deployedPositions = new List<TilePosition>();
		}

		this.deployedPositions.Add(new TilePosition(x, y));
	}

	/// <summary>
	/// Collects bundle names from the setup, each entity's troop template, building prefab and
	/// assigned troop, plus the next castle level for canvas setups. Duplicates are removed before
	/// returning.
	/// </summary>
	public string[] GetBundlesToLoad()
	{
		List<string> assetBundleNames = new List<string>();
		Action<FactionConfig, TroopTemplate> addTroopTemplateToList = (faction, troopTemplate) =>
		{
			if (troopTemplate != null)
			{
				TroopUtils.GetCanvasAssetBundles(troopTemplate, faction, assetBundleNames);
			}
		};

		this.Setup.GetRequiredAssetBundles(assetBundleNames);

		Action<BuildingTemplate, FactionConfig> addBuildingTemplateToList = (buildingTemplate, faction) =>
		{
		    UnityAsset asset = EntityTemplateCommonUtils.GetPrefab(buildingTemplate, faction);
		    // Without a ResourceLoader instance, building prefabs add nothing; empty bundle names
		    // are skipped too.
		    if (asset != null && ResourceLoader.HasInstance())
		    {
		        string bundleName = ResourceLoader.Instance.GetBestMatchAssetBundleName(asset.id);
		        if (!String.IsNullOrEmpty(bundleName))
		        {
		            assetBundleNames.Add(bundleName);
		        }
		    }
		};

		foreach (TileEntity entity in this.Entities.Entities)
		{
			// Like the building path below, a null Owner gives a null faction.
			addTroopTemplateToList(entity.Owner == null ? null : entity.Owner.Faction, entity.TemplateAsTroop);

			BuildingTemplate building = entity.TemplateAsBuilding;

			if (building != null)
			{
				FactionConfig faction = entity.Owner == null ? null : entity.Owner.Faction;
			    addBuildingTemplateToList(building, faction);

				if (building.type == BuildingType.Castle && this.Setup is CanvasWorldSetup)
				{
					//Also grab the next level
					BuildingTemplate nextLevelTemplate = ConfigUtils.GetNextLevel(building);
					if (nextLevelTemplate != null)
					{
					    addBuildingTemplateToList(nextLevelTemplate, faction);
					}
				}
			}

			TroopAssignableBuilding tab = entity.FindComponent<TroopAssignableBuilding>();
			if (tab != null)
			{
				addTroopTemplateToList(entity.Owner == null ? null : entity.Owner.Faction, tab.GetAssignedTroop());
			}
		}

		return assetBundleNames.Distinct().ToArray();
	}
}


// ReSharper disable Unity.NoNullPropagation
public abstract class TileWorldComponent
{
	/// <summary>
	/// Set once through SetWorld; the shortcut properties below throw NullReferenceException until
	/// then.
	/// </summary>
	public TileWorld World { get; private set; }
	public TileMap Tiles
	{
		get { return this.World.Tiles; }
	}
	public WorldSetup Setup
	{
		get { return this.World.Setup; }
	}
	public WorldEntityOwners Owners
	{
		get { return this.World.Owners; }
	}

	public AbilityCaster Caster
	{
		get { return this.World.AbilitiesCaster; }
	}

	public EffectsFactory EffectsCaster
	{
		get { return this.World.EffectsCaster; }
	}

	/// <summary>
	/// A second call throws, so a component can belong to only one world.
	/// </summary>
	public virtual void SetWorld(TileWorld world)
	{
		if (this.World != null)
		{
			throw new Exception("Already has parent TileWorld.");
		}
		this.World = world;
	}

	/// <summary>
	/// Called once after the initial entities are populated; empty by default.
	/// </summary>
	public virtual void InitialEntitiesPopulated()
	{
	}

	public virtual void Tick(float deltaTime)
	{
	}

	public virtual void OnPromotedToPrimaryWorld()
	{
	}

	public virtual void OnDemotedFromPrimaryWorld()
	{
	}
}

/// <summary>
/// Each tick first computes collision forces for every registered position, then applies them all,
/// so no position moves while others are still being computed. Each entity is added to
/// doneThisFrame after its calculation and the set is passed to later calculations in the same
/// frame.
/// </summary>
public class TileWorldEntityDecollider : TileWorldComponent
{
	private List<EntityPosition> collidables = new List<EntityPosition>();
	private HashSet<TileEntity> doneThisFrame = new HashSet<TileEntity>();

	public override void Tick(float deltaTime)
	{
		this.doneThisFrame.Clear();
		int count = this.collidables.Count;
		for (int i = 0; i < count; i++)
		{
			this.collidables[i].CalCollisionForces(false, false, false, true, this.doneThisFrame);
			this.doneThisFrame.Add(this.collidables[i].Entity);
		}
		for (int j = 0; j < count; j++)
		{
			this.collidables[j].ApplyCollisionForces(deltaTime);
		}
	}

	public void Add(EntityPosition entityPos)
	{
		this.collidables.Add(entityPos);
	}

	/// <summary>
	/// Positions not removed stay in the list and keep being processed every tick.
	/// </summary>
	public void Remove(EntityPosition entityPos)
	{
		this.collidables.Remove(entityPos);
	}
}
