/*
 * Keeps the player's troop roster (one TroopLevelTO per owned upgrade path, holding the current
 * level's troop id, xp, technique level and step, workshop stage start time, and building and
 * mission assignment), the workshop upgrade slots, and the battle shuttles. Saved data comes in
 * through PopulateFromTroopsTO and goes out through PopulateToTroopTO. GetShuttles builds the
 * shuttles lazily from prototype or building templates, refills them from the saved previous
 * battle setup, and otherwise autofills them and saves the result. Several Apply* methods change
 * roster entries after upgrades, spend resources, raise events and call SignalTroopsChanged, which
 * drops the cached available-troop list and max squad power. Lookups go by troop id or by upgrade
 * path, including the rival path, and a debug switch substitutes every level-1 config troop for
 * the roster.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using System.Linq;

public class PlayerTroops : PlayerComponent {

    /// <summary>
    /// Profile switch key. Once ChangedSquadSelection sets it, ShouldPrefillSquadSlots returns
    /// true.
    /// </summary>
    private static string SWITCH_ID_PREFILL_SQUADS = "ui-hasConfirmedSquad";

	/// <summary>
	/// One entry per owned troop. Leveling up overwrites the entry's troopId with the next level's
	/// template id rather than adding a new entry, so an entry's id always names the troop's
	/// current level.
	/// </summary>
	private readonly List<TroopLevelTO> troopLevels = new List<TroopLevelTO>();
	/// <summary>
	/// Null until the first GetShuttles call, which builds it. GetShuttles rebuilds it when it is
	/// null or shouldRepopulateShuttles is set.
	/// </summary>
	private List<TroopShuttle> _shuttles;

	private bool shouldRepopulateShuttles = false;
	/// <summary>
	/// RecreateShuttlesFromPreviousBattleSetup sets this when there is no saved setup.
	/// PopulateShuttles reads it right after that call in the same pass and clears it when it
	/// autofills.
	/// </summary>
	private bool shouldAutofillShuttles = false;
	/// <summary>
	/// When set from a prototype, GetAvailableShuttleTemplates returns this list instead of
	/// collecting shuttle templates from buildings.
	/// </summary>
	private List<ShuttleTemplate> protoTypeShuttles;

	/// <summary>
	/// Indexed in parallel with Config.Shared.globals.workshopSlots. A null entry is a locked slot.
	/// A non-null entry with an empty troopId is an unlocked, idle slot. PopulateFromTroopsTO pads
	/// the list with nulls up to the config length.
	/// </summary>
	private readonly List<WorkshopSlotTO> workshopSlots = new List<WorkshopSlotTO>();

	/// <summary>
	/// Lazily filled by GetTroopsAvailable. An empty list means "recompute", which is why
	/// SignalTroopsChanged clears it rather than replacing it.
	/// </summary>
	private List<TroopTemplate> cachedTroopsAvailable;

	public event Action BattleSetupChanged;

	public event Action<int, TroopLevelTO> UpgradeStarted;
	public event Action<int, TroopLevelTO> UpgradeFinished;
	public event Action<int, TroopLevelTO> OnSparkAdded;
	public event Action<int, TroopLevelTO> OnTechniqueLevelUpgraded;

	public event Action TroopsChanged;

	public event Action<int> WorkshopSlotUnlocked;

	/// <summary>
	/// -1 means not computed. GetMaxSquadPower fills it in, and SignalTroopsChanged and
	/// ApplyUpgradeTechnique reset it to -1.
	/// </summary>
	private int maxSquadPower = -1;

	/// <summary>
	/// Returns the same list instance on every call until a rebuild, so callers that add or remove
	/// troops change the shuttles this class later saves and measures.
	/// </summary>
	public List<TroopShuttle> GetShuttles() {
		if(_shuttles == null || shouldRepopulateShuttles) {
			shouldRepopulateShuttles = false;
			if( DeviceSettings.DebugTroops) {
				PopulateDebugShuttles();
			} else {
				PopulateShuttles();
			}
		}

		return _shuttles;
	}

	public List<TroopLevelTO> GetTroopLevels() {
		return troopLevels;
	}

    public override void PopulateToTO(PlayerTO to)
    {
        to.troopLevels = PopulateToTroopTO();
    }

	/// <summary>
	/// Writes the whole roster and only the non-null workshop slots, in list order, so locked slots
	/// are not stored.
	/// </summary>
	public TroopLevelsTO PopulateToTroopTO() {
		TroopLevelsTO to = new TroopLevelsTO();

		ArrayUtils.ClearArray(ref to.levels);
		ArrayUtils.AddToArray(ref to.levels, troopLevels);

		ArrayUtils.ClearArray(ref to.slots);
		ArrayUtils.AddToArray(ref to.slots, workshopSlots.FindAll((Predicate<WorkshopSlotTO>)((ws) => ws != null)));
		
		return to;
	}

	public override void PopulateFromTO(PlayerTO to) {
		if(to != null) {
			PopulateFromTroopsTO(to.troopLevels);
		}
	}

	/// <summary>
	/// Replaces the roster and slots rather than merging. A null TO leaves the roster empty but
	/// still pads the slots.
	/// </summary>
	public void PopulateFromTroopsTO(TroopLevelsTO to) {
		troopLevels.Clear();
		workshopSlots.Clear();

		if(to != null) {
			troopLevels.AddRange(to.levels);
			// Entries whose troop id has no template are dropped before the technique check, so
			// only entries with a config are repaired and kept.
			troopLevels.RemoveAll((tl) => {
                bool noConfigFound = (TroopUtils.GetTemplate(tl) == null);
                if (noConfigFound)
                {
                    Logger.Warn("Removing troop " + tl.troopId + " because no config found for it");
                }
				return noConfigFound;
            });
			foreach(var troopLevel in troopLevels) {
				if(troopLevel.techniqueLevel == 0) {
					troopLevel.techniqueLevel = 1; // fix corruption
					Logger.WarnCh(LogTypes.TROOPS, "Troop " + troopLevel.troopId + " had an invalid technique level of 0, updating it to 1");
				}
			}

			workshopSlots.AddRange(to.slots);
		}

		// Pads to the config slot count. For example, 3 configured slots and 1 saved slot give
		// [saved, null, null], that is, two locked slots. Saved slots beyond the config count are
		// kept.
		Resource[] slotConfigs = Config.Shared.globals.workshopSlots;
		while(workshopSlots.Count < slotConfigs.Length) {
			workshopSlots.Add(null);
		}
	}

	/// <summary>
	/// Sets the prototype shuttle override, then seeds the roster with ensureFaction false, so the
	/// prototype troops are taken as given at the prototype's technique level.
	/// </summary>
	public void PopulateFromPrototype(PrototypeConfig proto) {

		protoTypeShuttles = new List<ShuttleTemplate> ();
		protoTypeShuttles.AddRange (proto.shuttles);

		SetNewTroops(proto.troops, false, proto.techniqueLevel);
	}

	public List<WorkshopSlotTO> GetUpgradeSlots() {
		return workshopSlots;
	}

	public string GetUpgradingTroopId() {
		// Returns the id in the first occupied slot, or null when no slot holds a troop.
		return workshopSlots.FindAll((s) => s != null && !string.IsNullOrEmpty(s.troopId)).ConvertAll((s) => s.troopId).FirstOrDefault();
	}

	// -----------------------------
	// Shuttles
	// -----------------------------
	private List<ShuttleTemplate> GetAvailableShuttleTemplates() {

		// The prototype list, when set, wins over the buildings in the world.
		if( protoTypeShuttles != null ) {
			return protoTypeShuttles;
		}

		List<ShuttleTemplate> shuttleTemplates = new List<ShuttleTemplate>();
		// Each building whose template provides shuttles adds all of its shuttle templates, so two
		// such buildings contribute both of their sets.
		Profile.World.Entities.ForEachBuilding(delegate(EntityBuilding building)
		{
			if (EntityConfigUtils.ProvidesShuttles(building.TemplateAsBuilding))
			{
				shuttleTemplates.AddRange(building.TemplateAsBuilding.providesShuttles);
			}
			return true;
		});
		return shuttleTemplates;
	}

	/// <summary>
	/// Removes entries whose troop belongs to the rival faction of the player's faction. Entries
	/// with no template, no upgrade path or no faction are kept. Nothing happens while the player
	/// has no faction.
	/// </summary>
	public void PruneInvalidTroops() {
		
		if( Profile.Faction.Faction != null) {
			troopLevels.RemoveAll((tl) => {
				TroopTemplate troopTemplate = TroopUtils.GetTemplate(tl);

				// unlocked and not rival
				if( troopTemplate != null && troopTemplate.troopUpgradePath != null && TroopUtils.GetTroopFaction(troopTemplate) != null) {
					bool invalid = TroopUtils.GetTroopFaction(troopTemplate) == Profile.Faction.Faction.rivalFaction;
					
					if(invalid) {
						Logger.Info("Removing troop from profile " + troopTemplate.id);
					}
					return invalid;
				}

				return false; // locked, or different sub faction
			});
		}
	}

	/// <summary>
	/// Adds a default entry, holding only the troop id, for each seeded troop of the faction whose
	/// upgrade path is not yet owned. The path lookup also matches rival paths. With DebugTroops
	/// on, the lookup returns an unsaved synthetic entry, so nothing is added.
	/// </summary>
	public void EnsureDefaultTroops() {
		var faction = Profile.Faction.Faction;

		if(faction != null) {
			foreach(TroopTemplate seededTroop in faction.seededTroops) {
				
				if(seededTroop == null) {
					Logger.WarnCh(LogTypes.CONFIG, "Null troop in seededTroops");
				} else {
					TroopLevelTO troopLevel = GetTroopLevelByUpgradePathId(seededTroop.troopUpgradePath_id);

					if(troopLevel == null) {
						Logger.Info("Adding troop to profile " + seededTroop.id);
						troopLevels.Add(new TroopLevelTO(){ troopId = seededTroop.id});
					}
				
				}
			}
		}
	}

	private void SortShuttles() {
		// Orders the shuttles by GetIndex, ascending.
		_shuttles.Sort((a, b) => a.GetIndex().CompareTo(b.GetIndex()));
	}

	/// <summary>
	/// Runs in a fixed order: it creates empty shuttles from the templates, sorts them, refills
	/// them from the saved setup, and then autofills when no setup existed or
	/// TroopShuttle.ShouldFillShuttles asks for it. Refilling must come first, because it clears
	/// every shuttle and sets shouldAutofillShuttles when there is no saved setup.
	/// </summary>
	private void PopulateShuttles() {
		_shuttles = new List<TroopShuttle>();

		List<ShuttleTemplate> templates = GetAvailableShuttleTemplates();

		foreach(ShuttleTemplate template in templates) {
			TroopShuttle shuttle = new TroopShuttle(template, template.index);

			_shuttles.Add(shuttle);
		}

		SortShuttles();

		RecreateShuttlesFromPreviousBattleSetup();

		bool didPopulateDefaultSetup = false;

		if( shouldAutofillShuttles || TroopShuttle.ShouldFillShuttles()) {
			shouldAutofillShuttles = false;

			foreach(TroopShuttle shuttle in _shuttles) {
				// Keeps adding the best troop FindHighestLevelAvailableTroop offers until the
				// shuttle is full or no candidate is returned.
				while( !shuttle.IsFull()) {
					TroopTemplate troop = shuttle.FindHighestLevelAvailableTroop(this, _shuttles);
					if( troop == null) {
						break;
					} else {
						shuttle.AddTroop(troop, GetTechniqueLevelForTemplate(troop));
                        didPopulateDefaultSetup = true;
                    }
				}
			}
		}

		// Saves only when autofill placed at least one troop. recreateShuttles is false so the
		// troops just placed are not cleared and re-read.
		if( _shuttles.Count > 0 && didPopulateDefaultSetup) {
			SaveBattleSetup(CreateBattleSetupTO(), false);
		}
	}

	private BattleSetupTO CreateBattleSetupTO() {
		// Writes one BattleTroopTO per troop per shuttle, recording the troop config id and the
		// shuttle template id that RecreateShuttlesFromPreviousBattleSetup matches on.
		BattleSetupTO outBattleSetup = new BattleSetupTO();
		
		foreach (TroopShuttle shuttle in _shuttles) {
			foreach (TroopTemplate troop in shuttle.GetTroops()) {
				BattleTroopTO battleTroop = new BattleTroopTO();
				battleTroop.troopConfigId = troop.id;
				battleTroop.shuttleId = shuttle.template.id;
				
				ArrayUtils.AddToArray<BattleTroopTO>(ref outBattleSetup.troops, battleTroop);							
			}
		}

		return outBattleSetup;
	}

	// used for testing a single faction, or testing a charactar on multiple
	private void PopulateDebugShuttles() {
		// Copies the list, because GetTroopsAvailable returns the shared cache and
		// PopulateDebugShuttle removes the troops it picks from this list.
		List<TroopTemplate> allTroops = new List<TroopTemplate>();
		allTroops.AddRange(GetTroopsAvailable());

		_shuttles = new List<TroopShuttle>();

		int i = 0;
		// Builds at most two shuttles. Each one's index is its loop position, not template.index.
		foreach(ShuttleTemplate template in Config.Shared.shuttleTemplates) {
			_shuttles.Add( CreateDebugShuttle(allTroops, template, i));

			++i;
			if(i >= 2) {
				break;
			}
		}

		SortShuttles();
	}

	private TroopShuttle CreateDebugShuttle(List<TroopTemplate> allTroops, ShuttleTemplate template, int index) {
		TroopShuttle shuttle = new TroopShuttle(template, index);
		PopulateDebugShuttle(allTroops, shuttle);
		return shuttle;
	}

	private void PopulateDebugShuttle(List<TroopTemplate> allTroops, TroopShuttle shuttle) {
		// Picks troops at random without replacement. Both debug shuttles share allTroops, so no
		// troop appears twice, and a shuttle stops early when the list runs out.
		System.Random rand = new System.Random();
		for(int i = 0; i < shuttle.template.numSlots && allTroops.Count > 0; ++i) {
			int index = rand.Next(0, allTroops.Count);
			shuttle.AddTroop(allTroops[index], GetTechniqueLevelForTemplate(allTroops[index]));
			allTroops.RemoveAt(index);
		}
	}

	/// <summary>
	/// Returns the shared cached list, rebuilt only when it is empty. In debug mode it holds the
	/// filtered level-1 config troops and is returned unsorted. Otherwise it holds the template for
	/// every roster entry, including level-0 (locked) ones, sorted. An empty roster leaves it
	/// empty, so the list is rebuilt on every call.
	/// </summary>
	public List<TroopTemplate> GetTroopsAvailable() {
        if (cachedTroopsAvailable == null) {
            cachedTroopsAvailable = new List<TroopTemplate>();
        }

		if(cachedTroopsAvailable.Count == 0) {

			if( DeviceSettings.DebugTroops ) {
				foreach( TroopTemplate t in Config.Shared.troops ) {
					if(t.level == 1 ) {
						if( t.id.StartsWith("a-") || t.id.StartsWith("d-")) {
							if( !t.id.Contains("drone") && !t.id.Contains("shuttle") && !t.id.Contains("-min-")) {
								cachedTroopsAvailable.Add(t);
							}
						}
					}
				}
				return cachedTroopsAvailable;
			}

			if( troopLevels != null && troopLevels.Count > 0 ) {
				foreach(TroopLevelTO level in troopLevels) {
					TroopTemplate foundTroop = TroopUtils.GetTemplate(level);
					if( foundTroop != null) {
						cachedTroopsAvailable.Add(foundTroop);
					} else {
						Logger.WarnCh(LogTypes.CONFIG, "Could not find owned troop id: " + level.troopId);
					}
				}
			}

			EntityConfigUtils.Sort(cachedTroopsAvailable);
		}

        return cachedTroopsAvailable;
	}

	/// <summary>
	/// Builds a new list on every call. Unlike GetTroopsAvailable, it leaves out level-0 templates,
	/// so only troops at level 1 or higher count.
	/// </summary>
	public List<TroopTemplate> GetTroopsUnlocked() {
		List<TroopTemplate> result = new List<TroopTemplate>();

		if( DeviceSettings.DebugTroops ) {
			foreach( TroopTemplate t in Config.Shared.troops ) {
				if(t.level == 1 ) {
					if( t.id.StartsWith("a-") || t.id.StartsWith("d-")) {
						if( !t.id.Contains("drone") && !t.id.Contains("shuttle") && !t.id.Contains("-min-")) {
							result.Add(t);
						}
					}
				}
			}
			return result;
		}

		if( troopLevels != null && troopLevels.Count > 0 ) {
			foreach(TroopLevelTO level in troopLevels) {
				TroopTemplate foundTroop = TroopUtils.GetTemplate(level);

				if( foundTroop != null) {
					if( foundTroop.level != 0 ) {
						result.Add(foundTroop);
					}
				} else {
					Logger.WarnCh(LogTypes.CONFIG, "Could not find owned troop id: " + level.troopId);
				}
			}
		}

		EntityConfigUtils.Sort(result);

		return result;
	}

	public List<TroopTemplate> GetTroopsAvailableForBattle() {
		return GetTroopsAvailable().FindAll((t) => IsAvailableForBattle(t));
	}

	public bool HasTroopsAvailableForBattle() {
		List<TroopTemplate> troopsAvailable = GetTroopsAvailableForBattle();
		return ( troopsAvailable.Count > 0 );
	}

	/// <summary>
	/// Available means level 1 or higher, owned under this exact id (no upgrade-path fallback), and
	/// not upgrading. When the return-time prototype is enabled and ignoreReturnTime is false, the
	/// troop's path must also be usable now.
	/// </summary>
	public bool IsAvailableForBattle(TroopTemplate troop, bool ignoreReturnTime=false) {

		bool retVal = troop != null && troop.level >= 1;
		if( retVal ) {
			var troopLevel = GetTroopLevelByTroopId(troop.id, false, true);
			retVal = troopLevel != null && !TroopUtils.IsUpgrading(troopLevel);
		}

		if (retVal && TroopReturnTimePrototype.IsReturnTimeEnabled() && !ignoreReturnTime && !TroopReturnTimePrototype.CanTroopBeUsed(troop.troopUpgradePath)) {
			retVal = false;
		}

		return retVal;
	}

	public List<TroopTemplate> GetTroopsAvailableForOutpost(TroopAssignableBuilding outpost) {
		return GetTroopsAvailable().FindAll((t) => CanBeAssignedToOutpost(t, outpost));
	}

	/// <summary>
	/// Returns false only for a null troop, a level below 1, or an owned entry with a started
	/// workshop stage. A troop with no roster entry at all returns true.
	/// </summary>
	public bool IsAvailableForOutpost(TroopTemplate troop) {
		if( troop == null || troop.level < 1) {
			return false;
		}

		var troopLevel = GetTroopLevelByTroopId(troop.id, true, true);
		if( troopLevel != null && troopLevel.upgradeStageStartTime != 0L) {
			return false;
		}
		
		return true;
	}

	public bool IsAssignedToOutpost(TroopTemplate troop) {
		// Uses the same null, level and stage-start guards as IsAvailableForOutpost before asking
		// TroopUtils about the building assignment.
		if( troop == null || troop.level < 1) {
			return false;
		}
		var troopLevel = GetTroopLevelByTroopId(troop.id, true, true);
		if( troopLevel != null && troopLevel.upgradeStageStartTime != 0L) {
			return false;
		}
		return TroopUtils.IsAssignedToBuilding(troopLevel);
	}

	/// <summary>
	/// The troop counts as available when it, or a troop on the same upgrade path, is
	/// battle-available. It counts as deployed when some building-assigned entry has the same
	/// template, the same path, or the same identity at a different building. The "different
	/// building" test applies only to the identity match, so a troop already assigned to this same
	/// outpost also counts as deployed and returns false.
	/// </summary>
	public bool CanBeAssignedToOutpost(TroopTemplate troop, TroopAssignableBuilding outpost) {
		bool isAvailable = false;
		bool isDeployed = false;

		if( troop == null) {
			return false;
		}
		
		List<TroopTemplate> availableTeamTroops = GetTroopsAvailableForBattle();
		foreach( var teamTroop in availableTeamTroops) {
			if (teamTroop != null) {
				// The casts to object force reference comparison of the template and path
				// instances.
				if ((object)troop == teamTroop || (object)troop.troopUpgradePath == teamTroop.troopUpgradePath) {
					isAvailable = true;
				}
			}
		}

		if( troopLevels != null ) {
			foreach(TroopLevelTO troopLevel in troopLevels) {
				var troopTemp = TroopUtils.GetTemplate(troopLevel);
				if( troopLevel != null && troopTemp != null && troopLevel.assignedBuildingId > 0 ) {
	                if (troop == troopTemp ||
	                    troop.troopUpgradePath == troopTemp.troopUpgradePath ||
	                    (troop.troopUpgradePath != null && troopTemp.troopUpgradePath != null
	                     && troop.troopUpgradePath.troopIdentity == troopTemp.troopUpgradePath.troopIdentity
	                     && outpost.Entity.Id != troopLevel.assignedBuildingId))
					{
						isDeployed = true;
	
					}
				}
			}
		}
		
		return isAvailable && (!isDeployed);
	}

	private List<TroopTemplate> GetTroopAssignedToBuildings() {
		List<TroopTemplate> retVal = new List<TroopTemplate>();
		if( troopLevels != null ) {
			foreach(TroopLevelTO troopLevel in troopLevels) {
				if( troopLevel != null && troopLevel.assignedBuildingId > 0 ) {
					retVal.Add(TroopUtils.GetTemplate(troopLevel));
				}
			}
		}
		return retVal;
	}

	/// <summary>
	/// Tries an exact troop id match first. In debug mode a missing level-1 config troop gets a
	/// fresh entry that is not added to the roster. Otherwise, with orUpgradePathMatches, it
	/// returns the first owned entry on the same path. For example, asking for a path's level-3 id
	/// while owning its level-2 entry returns the level-2 entry, with a warning if withWarning is
	/// set.
	/// </summary>
	public TroopLevelTO GetTroopLevelByTroopId(string troopId, bool orUpgradePathMatches = true, bool withWarning = true) {
		TroopLevelTO troopLevel = troopLevels.Find((tl) => tl.troopId == troopId);

		if( DeviceSettings.DebugTroops && troopLevel == null ) {
			TroopTemplate unlockedTest = Config.Shared.GetTroopById(troopId);
			if( unlockedTest != null && unlockedTest.level == 1) {
				troopLevel = new TroopLevelTO();
				troopLevel.troopId = unlockedTest.id;
			}
		}

		if( troopLevel == null ) {
			if( orUpgradePathMatches ) {
				TroopTemplate foundTroop = Config.Shared.GetTroopById(troopId);
				if( foundTroop != null && foundTroop.troopUpgradePath != null) {
					// try to find a matching up path that we already own
					foreach(TroopLevelTO owned in troopLevels) {
						var ownedTemplate = Config.Shared.GetTroopById(owned.troopId);
						if(ownedTemplate.troopUpgradePath != null && ownedTemplate.troopUpgradePath.id == foundTroop.troopUpgradePath.id) {
							troopLevel = owned;
							break;
						}
					}
				}
				
				if(withWarning && troopLevel != null) {
					Logger.WarnCh(LogTypes.TROOPS, "Tried to get troop by id " + troopId + " but found alternative troop level " + troopLevel.troopId + " with matching upgrade path");
				}
			}
		}

		return troopLevel;
	}

	/// <summary>
	/// Returns the level xp level from the troop up the path, or if locked, the templateForUpgradePath
	/// </summary>
	/// <returns>The template by upgrade path.</returns>
	/// <param name="upgradePath">Upgrade path.</param>
	public TroopTemplate GetTemplateByUpgradePath(TroopUpgradePath upgradePath) {
		if( upgradePath == null) {
			return null;
		}
		
		// find the "closest" version of the current troop that's already unlocked, to steal xp/shard 
		var foundLevel = GetTroopLevelByUpgradePathId(upgradePath.id);
		return foundLevel == null ? TroopUtils.GetTroopLevel(upgradePath, 0) : TroopUtils.GetTemplate(foundLevel);		
	}

	public TroopLevelTO GetTroopLevelByUpgradePathId(string upgradePathId) {
		// Never adds to the roster. Only in debug mode does it create an unsaved level-1 entry for
		// a missing path.
		return GetTroopLevelByUpgradePathIdInner(upgradePathId,1, DeviceSettings.DebugTroops, false);
	}


	/// <summary>
	/// Gets a troop level by its path id, or creates one (level 0) if it doesn't exist AND ADD TO PROFILE
	/// </summary>
	/// <returns>The troop level by upgrade path identifier.</returns>
	/// <param name="upgradePathId">Upgrade path identifier.</param>
	public TroopLevelTO EnsureTroopLevelByUpgradePathId(string upgradePathId) {
		// Creates the entry at level 0 (locked) and adds it, so xp or unlock changes made on the
		// result are kept.
		return GetTroopLevelByUpgradePathIdInner(upgradePathId,0, true, true);
	}

	/// <summary>
	/// An entry matches when its template's path id, or its path's rival path id, equals
	/// upgradePathId. Creation needs a template at defaultLevel on that path. Without one the
	/// method returns null even when creation was requested.
	/// </summary>
	private TroopLevelTO GetTroopLevelByUpgradePathIdInner(string upgradePathId, int defaultLevel, bool createIfMissing, bool addIfMissing) {
		TroopLevelTO troopLevel = troopLevels.Find((TroopLevelTO tl) => { 

				TroopTemplate troop = Config.Shared.GetTroopById(tl.troopId);
				return ( troop != null && ( troop.troopUpgradePath_id == upgradePathId || (troop.troopUpgradePath.rivalUpgradePath !=null && troop.troopUpgradePath.rivalUpgradePath_id == upgradePathId )));
		});
		
		if( createIfMissing && troopLevel == null) {
			var path = Config.Shared.GetTroopUpgradePathById(upgradePathId);
			var trooper = EntityConfigUtils.FindTroopByPathAndLevel(path, defaultLevel);
			if( trooper != null) {
				troopLevel = new TroopLevelTO();
				troopLevel.troopId = trooper.id;
				
				if( addIfMissing ) {
					troopLevels.Add(troopLevel);
				}
			}
		}

		return troopLevel;
	}

	/// <summary>
	/// Replaces the whole roster. With ensureFaction, troops of the player's faction are kept,
	/// troops whose path has a rival path are swapped for the same level on that rival path, and
	/// any other troop is dropped. Every new entry gets techLevel and the current server time as
	/// its unlock time.
	/// </summary>
	public void SetNewTroops(IEnumerable<TroopTemplate> seededTroops, bool ensureFaction=true, int techLevel=1) {
		var finalTroops = new List<TroopTemplate>();
		// When ensureFaction is false, the seeded troops are taken as given. When no faction is set,
		// finalTroops stays empty, so the roster is cleared to nothing.
		if( !ensureFaction ) {
			finalTroops.AddRange(seededTroops);
		} else if( Profile.Faction != null && Profile.Faction.Faction != null ) {
			var faction = Profile.Faction.Faction;
			foreach(var startingTroop in seededTroops) {
				if(TroopUtils.GetTroopFaction(startingTroop) == faction) {
					finalTroops.Add(startingTroop);

				} else if( startingTroop.troopUpgradePath != null && startingTroop.troopUpgradePath.rivalUpgradePath != null) { // add down, in other faction
					finalTroops.Add( TroopUtils.GetTroopLevel(startingTroop.troopUpgradePath.rivalUpgradePath, startingTroop.level));
				}
			}
		}
	
		troopLevels.Clear();
			
		troopLevels.AddRange(finalTroops.Select( template => new TroopLevelTO(){
			troopId = template.id,
			techniqueLevel = techLevel,
			unlockedTime = ServerTime.Instance.GetCurrentTimeLong()
		}));
	}

	public TroopTemplate GetOwnedTroopTemplate(TroopUpgradePath upgradePath) {
		// Returns the current-level template of the owned entry for this path or its rival, or
		// null when the path is not owned.
		TroopLevelTO to = GetTroopLevelByUpgradePathId(upgradePath.id);
		if(to == null) {
			return null;
		}
		return Config.Shared.GetTroopById(to.troopId);
	}

	public List<TroopTemplate> FindStageUpgradeableTroops() {
		// Keeps troops whose next level has a troopStage, that is, the ones whose next step is a
		// timed workshop stage.
		return GetTroopsAvailable().FindAll((TroopTemplate troop) => {
			TroopTemplate nextLevel = TroopUtils.GetNextLevel(troop);
			return nextLevel != null && nextLevel.troopStage != null;
		});
	}

	public List<TroopTemplate> FindUpgradableTroops(bool includeFailedRequirements = false) {
		var troops = new List<TroopTemplate>();
		var successes = new HashSet<TroopTemplate>();
		foreach (var t in GetTroopsAvailable()) {
			TroopTemplate nextLevel = EntityConfigUtils.FindNextLevel(t, false);
			if (nextLevel != null) {
				bool meetsRequirements = true;
				if (meetsRequirements || includeFailedRequirements) {
					if (meetsRequirements) {
						successes.Add(nextLevel);
					}
					troops.Add(nextLevel);
				}
			}
		} 
		
		// Troops that meet the requirements sort first. Ties are broken by the identity's
		// sortOrder, with a missing path or identity treated as 1000. For example, sortOrder 5
		// against a missing identity gives 5 - 1000 < 0, so the sortOrder-5 troop comes first.
		troops.Sort((a, b) =>
		            {
			bool aMeets = successes.Contains(a);
			bool bMeets = successes.Contains(b);
			if (aMeets == bMeets) {
				int orderA = a.troopUpgradePath == null || a.troopUpgradePath.troopIdentity == null
					? 1000 : a.troopUpgradePath.troopIdentity.sortOrder;
				int orderB = b.troopUpgradePath == null || b.troopUpgradePath.troopIdentity == null
					? 1000 : b.troopUpgradePath.troopIdentity.sortOrder;
				return orderA - orderB;
			}
			return aMeets ? -1 : 1;
		});
		return troops;
	}


	/// <summary>
	/// Adds any xp earned in a battle to the player troops
	/// </summary>
	/// <param name="result">Result.</param>
	public void AddExperience(BattleResultTO result) {
		// Each earned xp record resolves with the upgrade-path fallback, so xp for a troop that
		// has since leveled lands on the current entry. Each credited troop sends one analytics
		// event.
		TroopExperienceEarnedTO[] experiences = result.troopsExperienceEarned ;
		foreach( TroopExperienceEarnedTO to  in experiences) {
			TroopLevelTO troopLevel = GetTroopLevelByTroopId(to.troopId);
			if( troopLevel != null) {
				troopLevel.xp += to.xpEarned;
                

                //analytics

                string event_id = "troop.xp.gain";

                Dictionary<string, string> evtParams = new Dictionary<string, string>();
                evtParams.Add("transaction_id", result.battleId);
                evtParams.Add("ig_item", troopLevel.troopId);
                evtParams.Add("ig_item_quantity", string.Empty + to.xpEarned);
                evtParams.Add("ig_item_currency_type", "troop_xp");

                evtParams.Add("pv_battlezone", string.Empty + result.battleZoneId);
                // Reports true when castleDestruction is 1 or more.
                evtParams.Add("pv_hq_destroy", string.Empty + (result.castleDestruction>=1));

                evtParams.Add("ig_item_group", "xp");

                Analytics.TrackEvent(event_id, evtParams);
			} else {
				Logger.Warn("Earned xp on troop we don't have " + to.troopId);
			}
		}
	}

	// ------------

	public void ApplyUnlockSlot(int slotIndex) {
		// Replaces the entry at slotIndex with an empty slot, marking it unlocked and idle.
		// slotIndex must lie within the padded slot list.
		workshopSlots[slotIndex] = new WorkshopSlotTO();

		if (WorkshopSlotUnlocked != null) {
			WorkshopSlotUnlocked(slotIndex);
		}
	}

	/// <summary>
	/// Handles the xp-based level-up to level + 1. When xp covers the requirement, it spends the
	/// costs, moves the entry to the next template and carries over the rest. For example, 120 xp
	/// against 100 required leaves 20. UpgradeFinished gets slot -1 because no workshop slot is
	/// involved. SignalTroopsChanged runs on both outcomes.
	/// </summary>
	public void ApplyUpgradeTroop(TroopLevelTO troopLevel) {
		TroopTemplate currentTroopTemplate = TroopUtils.GetTemplate(troopLevel);
		TroopUpgradePath upgradePath = currentTroopTemplate.troopUpgradePath;

		TroopTemplate nextLevelTemplate = TroopUtils.GetTroopLevel(upgradePath, currentTroopTemplate.level + 1);
		if (nextLevelTemplate == null)
		{
			Logger.ErrorCh(LogTypes.CONFIG, TrackedKeys.ERROR_ATTEMPTING_TO_LEVEL_UP_TROOP_TO_NONEXISTENT_LEVEL, "Missing troop template level " + (currentTroopTemplate.level + 1) + " for upgrade path " + currentTroopTemplate.troopUpgradePath_id);
		}
		// Resources are spent only when the XP check below passes.
		
		bool levelUpSuccess = false;
		var leftoverXp = troopLevel.xp - nextLevelTemplate.xpRequired;
		if( leftoverXp >= 0) {
			Profile.Resources.Spend(nextLevelTemplate.costs);
			troopLevel.troopId = nextLevelTemplate.id;
			troopLevel.xp = leftoverXp;
			levelUpSuccess = true;
			
			if( UpgradeFinished != null) {
				UpgradeFinished(-1, troopLevel);
			}
			
		} else {
			Logger.Error (TrackedKeys.ERROR_ATTEMPTING_TO_LEVEL_UP_TOO_SOON, "Not enough XP (" + troopLevel.xp + ")  to level up from " + currentTroopTemplate.id + " to " + nextLevelTemplate.id);
		}

		if( _shuttles != null) {
			// Shuttles are offered the upgraded template only after a successful level-up, and
			// only if they have been built.
			if( levelUpSuccess ) {
				foreach( TroopShuttle shuttle in  _shuttles) {
					shuttle.ConsiderSwappingInUpgradedTroop(nextLevelTemplate, troopLevel.techniqueLevel);
				}
			}
		}

		SignalTroopsChanged();
	}

	// ------------
	private void SignalTroopsChanged() {
		// Resets the max squad power cache and clears the available-troop cache, so the next reads
		// recompute from the changed roster.
		maxSquadPower = -1;
		if(TroopsChanged != null) {
			TroopsChanged();
		}
		if (cachedTroopsAvailable != null) {
		    cachedTroopsAvailable.Clear();
		}
	}

	// -----------

	// Copy of the buisness logic of ApplyUpgradeTechnique, so ApplyUpgradeTechnique can call this function rather than having duplicate code
	// as well as the server to request each individual cost.
	public List<Resource> GetCostApplyUpgradeTechnique(TroopLevelTO realLevel) {
		// The throwaway entry gets only the fields DoTechniqueLevelUpgrade reads, so the step runs
		// for real and yields its costs while realLevel stays unchanged.
		TroopLevelTO dummyLevel = new TroopLevelTO ();
		if (realLevel != null) {
			dummyLevel.techniqueStep = realLevel.techniqueStep;
			dummyLevel.techniqueLevel = realLevel.techniqueLevel;
			dummyLevel.troopId = realLevel.troopId;
		}
		List<Resource> outCosts = new List<Resource> ();
		DoTechniqueLevelUpgrade (dummyLevel, outCosts);
		return outCosts;
	}

	/// <summary>
	/// Takes one technique step and spends its costs. Only when the step completes a level does it
	/// reset max squad power, offer the template to the shuttles and raise OnTechniqueLevelUpgraded
	/// with the previous level. Analytics report only the first cost entry's amount.
	/// </summary>
	public void ApplyUpgradeTechnique(TroopLevelTO troopLevel) {
		List<Resource> costs = new List<Resource> ();
		int prevLevel = troopLevel.techniqueLevel;
		DoTechniqueLevelUpgrade (troopLevel, costs);
		Profile.Resources.Spend(costs);

		if (troopLevel.techniqueLevel != prevLevel) {
			maxSquadPower = -1;
			if (_shuttles != null) {
				foreach(TroopShuttle shuttle in _shuttles) {
					shuttle.ConsiderSwappingInUpgradedTroop( TroopUtils.GetTemplate(troopLevel), troopLevel.techniqueLevel);
				}
			}
			if (OnTechniqueLevelUpgraded != null) {
				OnTechniqueLevelUpgraded(prevLevel, troopLevel);
			}
		}
        TroopTemplate template = Config.Shared.GetTroopById(troopLevel.troopId);
        if (template != null)
        {
            TechniqueTemplate tt = EntityConfigUtils.GetTechnique(template);
            string techniqueId = string.Empty;
            if (tt != null)
            {
                techniqueId = tt.id;
            }

            int amount = 0;
            // Find amount spent
            if(costs != null && costs.Count > 0)
            {
                amount = costs[0].amount;
            }


            Dictionary<string, string> evtParams = new Dictionary<string, string>(); 
            evtParams.Add("ig_item", template.id + "|" + techniqueId);
            evtParams.Add("ig_currency_type_spend", "Spark");
            evtParams.Add("ig_currency_quantity_spend", string.Empty + amount);
            evtParams.Add("ig_item_group", "ability-upgrade");

            Analytics.TrackEvent("troop.ability.level.up", evtParams);

            if (troopLevel.techniqueLevel != prevLevel)
            {
                evtParams = new Dictionary<string, string>();
                evtParams.Add("ig_item", template.id + "|" + techniqueId + "-" + troopLevel.techniqueLevel);
                Analytics.TrackEvent("ig.buy", evtParams);
            }

        }

    }

	/// <summary>
	/// Each call is one step toward the next technique level. With stepsToReach 3 and step 0, calls
	/// one and two raise the step to 1 and 2, and call three reaches 3, so the step resets to 0 and
	/// the level becomes the next level. Every step adds the next level's costsPerStep to costs. At
	/// the top level there is no next level, so nothing changes and no cost is added.
	/// </summary>
	private void DoTechniqueLevelUpgrade(TroopLevelTO troopLevel, List<Resource> costs) {
		TroopTemplate troopTemplate = (troopLevel == null) ? null : TroopUtils.GetTemplate(troopLevel);
		if (troopTemplate != null) {
			TroopUpgradePath upgradePath = troopTemplate.troopUpgradePath;
			if (upgradePath != null) {
				TechniqueTemplate techniqueTemplate = upgradePath.technique;
				if (techniqueTemplate != null) {
					TechniqueLevelTemplate currentTechniqueTemplate = EntityConfigUtils.GetTechniqueLevelTemplate(techniqueTemplate, troopLevel.techniqueLevel);
					if (currentTechniqueTemplate != null) {
						TechniqueLevelTemplate nextTechniqueLevelTemplate = EntityConfigUtils.GetNextTechniqueLevel(currentTechniqueTemplate, techniqueTemplate);
						if (nextTechniqueLevelTemplate != null) {
							// advance step
							troopLevel.techniqueStep++;

							if (troopLevel.techniqueStep >= nextTechniqueLevelTemplate.stepsToReach) {
								// advance level
								troopLevel.techniqueStep = 0;
								troopLevel.techniqueLevel = (int)nextTechniqueLevelTemplate.level;
							}

							// costs
							if (nextTechniqueLevelTemplate.costsPerStep != null) {
								foreach (Resource cost in nextTechniqueLevelTemplate.costsPerStep) {
									AddCost(costs, cost);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Merges by resource type. For example, costs [Spark 10] plus Spark 5 becomes [Spark 15]. New
	/// entries are copies, so later merges change only this list's objects, never the config's own
	/// Resource instances.
	/// </summary>
	private void AddCost(List<Resource> costs, Resource resource) {
		bool removed = false;
		if (resource != null) {
			// update existing cost
			foreach (Resource cost in costs) {
				if (cost.type == resource.type) {
					// update it
					cost.amount += resource.amount;
					removed = true;
					break;
				}
			}
		}
		if (!removed) {
			// add new one
			Resource cost = new Resource ();
			cost.type = resource.type;
			cost.amount = resource.amount;
			costs.Add (cost);
		}
	}

	// ------------

	public void ApplyStartUpgradeTroopStage(int slotIndex, TroopTemplate sourceTroopTemplate, TroopTemplate targetTroopTemplate, DateTime startTime) {
		// Requires an unlocked (non-null) slot and an owned source troop. The start time is stored
		// as a Unix millisecond timestamp, and the slot records the source troop's id.
		WorkshopSlotTO slot = workshopSlots[slotIndex];
		TroopLevelTO troop = GetTroopLevelByTroopId(sourceTroopTemplate.id);
		troop.upgradeStageStartTime = startTime.DateTimeToUnixMSTimestamp();
		slot.troopId = sourceTroopTemplate.id;
		
		if(UpgradeStarted != null) {
			UpgradeStarted(slotIndex, troop);
		}
		
		
		SignalTroopsChanged();
	}
	
	public void ApplyFinishUpgradeTroopStage(TroopLevelTO troopLevel) {
		// The slot search runs before troopId is changed, because the slot holds the pre-upgrade
		// id. When no slot matches, slotIndex stays -1 and is passed to UpgradeFinished as is.
		int slotIndex = workshopSlots.FindIndex((WorkshopSlotTO slot) => { return slot != null && slot.troopId == troopLevel.troopId; });
		WorkshopSlotTO slot;
		if (slotIndex != -1) {
			slot = workshopSlots[slotIndex];
			slot.troopId = null;
		}
		
		// Clears xp, moves the entry to the stage's target template, and sets the start time back
		// to 0 so the troop no longer counts as upgrading.
		troopLevel.xp = 0;
		TroopTemplate newTroopTemplate = TroopUtils.GetTargetTemplate(troopLevel);
		troopLevel.troopId = newTroopTemplate.id;
		troopLevel.upgradeStageStartTime = 0;
		
		if (UpgradeFinished != null) {
			UpgradeFinished(slotIndex, troopLevel);
		}

		SignalTroopsChanged();
	}
	
	// ------------

	public void ApplyUnlockTroop(TroopLevelTO troopLevel) {
		// Acts only on entries below level 1. It moves them to the path's level-1 template, stamps
		// the unlock time with server time and records the path for HasJustUnlockedTroop.
		// SignalTroopsChanged runs whether or not anything changed.
		TroopTemplate currentTroopTemplate = TroopUtils.GetTemplate(troopLevel);
		if (currentTroopTemplate.level < 1) {
			TroopUpgradePath upgradePath = currentTroopTemplate.troopUpgradePath;
			TroopTemplate targetTroopTemplate = TroopUtils.GetTroopLevel(upgradePath, 1);
			if (targetTroopTemplate == null) {
				Logger.ErrorCh(LogTypes.CONFIG, TrackedKeys.ERROR_ATTEMPTING_TO_LEVEL_UP_TROOP_TO_NONEXISTENT_LEVEL, "Missing troop " + upgradePath.id + " level 1");
			}
			troopLevel.troopId = targetTroopTemplate.id;
			troopLevel.unlockedTime = ServerTime.Instance.GetCurrentTimeLong();
            if ( UpgradeFinished != null ) {
                UpgradeFinished(-1, troopLevel);
            }
            justUnlockedTroop = upgradePath;
        }

		SignalTroopsChanged();
	}

	// -------------

	public IEnumerable<TroopLevelTO> IterateUpgradingStages() {
		// Lazily yields the roster entry for each occupied slot, resolved with the upgrade-path
		// fallback.
		foreach (var slot in workshopSlots) {
			if (slot != null && !string.IsNullOrEmpty(slot.troopId)) {
				var troopLevel = GetTroopLevelByTroopId(slot.troopId);
				yield return troopLevel;
			}
		}
	}
	
	public IEnumerable<TroopLevelTO> IteratePendingUpgradeStages() {
		foreach (var troopLevel in IterateUpgradingStages()) {
			if (troopLevel.IsUpgradeStageFinished()) {
				yield return troopLevel;
			}
		}
	}
	
	/// <summary>
	/// Starts a finish command for every finished stage and reports whether at least one was
	/// started. The roster itself is not changed here.
	/// </summary>
	public bool TryFinishUpgrades() {
		bool messageSent = false;
		foreach (var troopLevel in IteratePendingUpgradeStages()) {
			comms.FinishUpgradeTroopStageCommand.StartSequence(troopLevel, ServerTime.Instance.GetCurrentTimeLong());
			messageSent = true;
		}
		return messageSent;
	}

	// ------------

	public BattleSetupTO BattleSetup {
		get {
			// The first read creates an empty setup and stores it in the profile extra data, so
			// later reads and changes go to the same object.
			ProfileExtraTO to = profileExtraTo;
			
			if (to.previousBattleSetup == null) {
				to.previousBattleSetup = new BattleSetupTO();
			}
			return to.previousBattleSetup;
		}
	}
	
	public void PopulateToBattleSetup(WorldSetup setup) {
		setup.Shuttles = GetShuttles();
	}
	
	/// <summary>
	/// Stores the setup, optionally rebuilds the shuttles from it (which needs the shuttles to
	/// exist already), notifies listeners and sends the setup through the profile.
	/// </summary>
	public void SaveBattleSetup(BattleSetupTO setup, bool recreateShuttles = false) {
		profileExtraTo.previousBattleSetup = setup;

		if(recreateShuttles) {
			RecreateShuttlesFromPreviousBattleSetup();
		}
		
		if(BattleSetupChanged != null) {
			BattleSetupChanged();
		}

        Profile.SendPreviousBattleSetup();
	}
	
	/// <summary>
	/// Clears every shuttle, then re-adds each saved troop as its currently owned version. For
	/// example, a saved level-2 troop whose path is now owned at level 3 comes back at level 3.
	/// Troops with no template, troops still at level 0, and troops whose shuttle no longer exists
	/// are skipped with a warning. With no saved setup it requests an autofill instead.
	/// </summary>
	private void RecreateShuttlesFromPreviousBattleSetup() {

		// clear current shuttles
		foreach (TroopShuttle shuttle in _shuttles) {
			shuttle.ClearTroops();							
		}
		
		BattleSetupTO setup = (profileExtraTo == null ? null : profileExtraTo.previousBattleSetup);
		
		if (setup != null) {
			foreach( BattleTroopTO bTroop in setup.troops) {

				TroopTemplate tr = Config.Shared.GetTroopById(bTroop.troopConfigId);
				if( tr != null) {

					tr = GetTemplateByUpgradePath(tr.troopUpgradePath); // swapped for rival

					if (tr != null && tr.level > 0) {
						TroopShuttle shuttle = null;

						foreach (TroopShuttle t in _shuttles) {
							if (t.template.id == bTroop.shuttleId) {
								shuttle = t;
								break;
							}
						}
						if (shuttle != null) {
							shuttle.AddTroop( tr, bTroop.techniqueLevel);
						} else {
							// this is totally fine... configs change
							Logger.Warn("Shuttle for troop not found: " + bTroop.shuttleId);
						}
					} else {
						Logger.Warn("Troop was not unlocked! Not adding to default setup! " + bTroop.troopConfigId);
					}
				} else {
					Logger.Warn("Troop template not found: " + bTroop.troopConfigId);
				}
			}
		} else {
			shouldAutofillShuttles = true;
		}
	}


	public bool ShouldPrefillSquadSlots() {
        // Reads the same switch that ChangedSquadSelection sets.
        return Profile.Info.HasSwitch(SWITCH_ID_PREFILL_SQUADS);
	}

	public void ChangedSquadSelection() {
        Profile.Info.SetSwitch(SWITCH_ID_PREFILL_SQUADS, true, true);
	}

	// -----------------

	private bool powerLevelsInvalid = true;
	/// <summary>
	/// Both values stay 0 until RefreshPowerLevels succeeds, which needs Profile.World. Until then
	/// every getter read calls RefreshPowerLevels again.
	/// </summary>
	private float _defensivePower;
	private float _offensivePower;

	public float DefensivePower {
		get {
			if (powerLevelsInvalid) {
				RefreshPowerLevels();
			}
			return _defensivePower;
		}
		private set {
			_defensivePower = value;
		}
	}
	public float OffensivePower {
		get {
			if (powerLevelsInvalid) {
				RefreshPowerLevels();
			}
			return _offensivePower;
		}
		private set {
			_offensivePower = value;
		}
	}

	/// <summary>
	/// Computes both powers from the current world and marks them valid. Without a world it only
	/// logs a warning and leaves the previous values.
	/// </summary>
	public void RefreshPowerLevels() {
		if (Profile.World != null) {
			DefensivePower = PowerLevel.GetDefensivePower(Profile.World);
			OffensivePower = PowerLevel.GetOffensivePower(Profile.World);
			powerLevelsInvalid = false;

			Logger.InfoCh(LogTypes.ANALYTICS, "defensive: ", DefensivePower, "offensive: ", OffensivePower, Profile.Clide);
		} else {
			Logger.WarnCh(LogTypes.ANALYTICS, "can't determine power levels");
		}
	}

	/// <summary>
	/// Looks up by upgrade path, so any level of the troop id returns the owned entry's unlock
	/// time. Returns 0 when the template is unknown or the path is not owned.
	/// </summary>
	public long GetTroopUnlockTime(string troopId) {
		TroopTemplate troopTemplate = Config.Shared.GetTroopById(troopId);
		if( troopTemplate != null) {
			TroopLevelTO troopLevel = GetTroopLevelByUpgradePathId(troopTemplate.troopUpgradePath_id);
			if(troopLevel != null) {
				return troopLevel.unlockedTime;
			}
		}

		return 0;
	}

	/// <summary>
	/// Migrates the troop/shuttle setup from an older client version with fewer shuttles to a newer
	/// client version.
	/// </summary>
	public void MigrateShuttles() {
		if (_shuttles == null) {
			GetShuttles();
			return;
		}

		List<ShuttleTemplate> templates = GetAvailableShuttleTemplates();

		// get list of shuttles to recreate
		List<TroopShuttle> oldShuttlesToRecreate = new List<TroopShuttle>();

		// The index moves forward only when nothing was removed, because RemoveAt shifts the next
		// shuttle into position i.
		for (int i = 0; i < _shuttles.Count; ) {
			if (!IsShuttlePresent(_shuttles[i], templates)) {
				// old shuttle, needs to be recreated
				oldShuttlesToRecreate.Add(_shuttles[i]);
				_shuttles.RemoveAt(i); // remove from list temporarily
			} else {
				i++;
			}
		}

		// create shuttles that don't exist yet
		List<ShuttleTemplate> missingShuttleTemplates = new List<ShuttleTemplate>();
		foreach(var template in templates) {
			bool found = false;
			foreach (TroopShuttle shuttle in _shuttles) {
				if (shuttle.template.id == template.id) {
					found = true;
					break;
				}
			}
			if (!found) {
				missingShuttleTemplates.Add(template);
			}
		}
		foreach (var mt in missingShuttleTemplates) {
			TroopShuttle shuttle = new TroopShuttle(mt, mt.index);

			// migrate the troops from the non-existant shuttle to this one
			if (oldShuttlesToRecreate.Count > 0) {
				TroopShuttle oldShuttle = oldShuttlesToRecreate[0];
				oldShuttlesToRecreate.RemoveAt(0);
		
				Dictionary<TroopTemplate, int> troops = oldShuttle.GetTroopsAndLevels();
				foreach(var pair in troops)
				{
					shuttle.AddTroop(pair.Key, pair.Value);
				}
			}

			// add the new shuttle
			_shuttles.Add(shuttle);
		}

		// log an error if there were extra shuttles
		if (oldShuttlesToRecreate.Count > 0) {
			Logger.ErrorCh(LogTypes.TROOPS, TrackedKeys.ERROR_MIGRATING_SHUTTLES_LOST_TROOP_CAPACITY, "Error migrating shuttles - less shuttles than previous");
		}
	}

	private bool IsShuttlePresent(TroopShuttle shuttle, List<ShuttleTemplate> shuttleTemplates) {
		foreach (ShuttleTemplate templ in shuttleTemplates) {
			if (templ.id == shuttle.template.id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Assigns by template reference. Every entry whose template is this troop gets the building
	/// id, and any other entry currently assigned to this building is unassigned, so a building
	/// ends up holding only this troop.
	/// </summary>
	public void AssignTroopToBuilding(TroopTemplate troop, TroopAssignableBuilding building) {
		
		if(troop != null && building != null) {
			// start by unassigning the troop from existing buildings
			foreach (TroopLevelTO troopLevel in troopLevels) {
				var troopTemp = TroopUtils.GetTemplate(troopLevel);
				if (troopTemp == troop) { //set assignment
					if (building == null) {
						UnassignTroopFromBuilding(troopLevel);
					} else {
						troopLevel.assignedBuildingId = building.Entity.Id;
					}
				} else if (building != null && troopLevel.assignedBuildingId == building.Entity.Id) { //unassignment
					UnassignTroopFromBuilding(troopLevel);
				} 
			}//foreach
		}//if not null
	}//assignTrooptoBuild

	/// <summary>
	/// Clears the entry's building id, then tells the troop outpost entity with the old id that it
	/// has no assigned troop.
	/// </summary>
	private void UnassignTroopFromBuilding(TroopLevelTO troop) {
		int assignedOutpostId = troop.assignedBuildingId;
		troop.assignedBuildingId = 0;
		if (Profile != null && Profile.World != null && Profile.World.Entities != null) {
			foreach(TileEntity building in Profile.World.Entities.Entities) {
				if( building.TemplateAsBuilding != null && building.Id == assignedOutpostId && building.TemplateAsBuilding.type == BuildingType.TroopOutpost) {
					var assign = building.FindComponent<TroopAssignableBuilding>();
					if(assign != null) {
						assign.SetAssignedTroop(null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first entry assigned to this building, or null.
	/// </summary>
	public TroopTemplate GetTroopAssignedToBuilding(TroopAssignableBuilding building) {
		if (building != null) {
			int buildingId = building.Entity.Id;
			foreach (TroopLevelTO troopLevel in troopLevels) {
				if (troopLevel.assignedBuildingId == buildingId) {
					return TroopUtils.GetTemplate(troopLevel);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Troop ids that do not resolve to an entry, even through the upgrade-path fallback, are
	/// skipped.
	/// </summary>
	public void SetTroopsOnDispatch(List<string> troops, string missionId){
		foreach (string troop in troops) {
			TroopLevelTO troopLevel = GetTroopLevelByTroopId (troop, true, true);
			if (troopLevel != null) {
				troopLevel.assignedMissionId = missionId;
			}
		}
	}

	public void UnassignTroopFromMission(string troop) {
		TroopLevelTO troopLevel = GetTroopLevelByTroopId (troop, true, true);
		if (troopLevel != null) {
			troopLevel.assignedMissionId = null;
		}

	}

	public void AddExperience(string troop, int xp) {

		TroopLevelTO troopLevel = GetTroopLevelByTroopId (troop, true, true);
		if (troopLevel != null)
		{
			troopLevel.xp += xp;
		}
    }

	/// <summary>
	/// Ensures the entry exists first, adding a level-0 entry when the path is not owned, so xp can
	/// accumulate before the troop is unlocked.
	/// </summary>
	public bool AddXpTroopXpReward(AdminTroopXpReward xpReward) {
		TroopLevelTO troopLevel = EnsureTroopLevelByUpgradePathId (xpReward.troopUpgradePath_id);
		if (troopLevel != null) {
			troopLevel.xp += xpReward.xp;
			return true;
		} else {
			Logger.ErrorCh(LogTypes.CONFIG, TrackedKeys.ERROR_ATTEMPTING_TO_LEVEL_UP_TROOP_TO_NONEXISTENT_LEVEL, "Can't add xp for " + xpReward.troopUpgradePath + ", troopLevel object not found and not creatable");
			return false;
		}
	}

	/// <summary>
	/// Falls back to 1 when the template is null or no owned entry matches it by id or by path.
	/// </summary>
	public int GetTechniqueLevelForTemplate(TroopTemplate temp) {
		if (temp != null) {
			TroopLevelTO troopLevel = GetTroopLevelByTroopId(temp.id, true, true);
			if (troopLevel != null) {
				return troopLevel.techniqueLevel;
			}
		}
		Logger.WarnCh(LogTypes.TROOPS, "Couldn't find technique level for template " + ((temp == null) ? null : temp.id) + " so defaulting to 1");
		return 1;
	}

	public void AutoUnlockSlots() {
		// unlocks available slots
		Resource[] slots = Config.Shared.globals.workshopSlots;
		for (int i = 0; i < slots.Length; i++) {
			if (workshopSlots[i] == null && slots[i].amount == 0) {
				comms.UnlockWorkshopSlotCommand.CreateAndEnqueue(i);
			}
		}
	}

	public int GetTeamRoosterCount() {
		// Counts unlocked troops that the player has not viewed yet or that are ready for the
		// workshop. It returns 0 when the session has no profile or no rooster data.
		int count = 0;
		foreach (TroopLevelTO troopLevel in troopLevels) {
			TroopTemplate troopTemplate = TroopUtils.GetTemplate(troopLevel);
			if (troopTemplate != null && troopTemplate.level >= 1 && troopTemplate.troopUpgradePath != null && Session.HasProfile && Session.Instance.Profile.RoosterData != null) {
				if (!Session.Instance.Profile.RoosterData.HasTroopBeenViewed(troopTemplate.troopUpgradePath.id) || TroopUtils.IsReadyForWorkshop(troopLevel)) {
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// When the reward path belongs to a faction other than the player's and has a rival, the rival
	/// path is used. A stasis-locked or missing-in-action troop is unlocked and its upgrade rewards
	/// are applied and shown. An already unlocked troop instead adds the spark from the original
	/// reward path's sparkOnDuplicateUnlock. Returns false only when no entry exists and none can
	/// be created.
	/// </summary>
	public bool UnlockTroop(TroopUnlockReward troopUnlockReward) {
		TroopUpgradePath path = troopUnlockReward.troopUpgradePath;
		if (path != null && path.troopIdentity != null && path.troopIdentity.faction != Session.Instance.Profile.GetFactionConfig() && path.rivalUpgradePath != null) {
			path = path.rivalUpgradePath;
		}
		TroopLevelTO troopLevel = EnsureTroopLevelByUpgradePathId(path.id);
		if (troopLevel != null) {

			if( OnSparkAdded != null) {
				OnSparkAdded(0, troopLevel); 
			}

			TroopUtils.TroopState troopState = TroopUtils.GetTroopState(troopLevel);

            if (TroopUtils.HasState(troopState, TroopUtils.TroopState.StasisLocked) || troopState == TroopUtils.TroopState.MissingInAction)
			{
				// normal path - unlocking a new troop
				ApplyUnlockTroop(troopLevel);
				TroopTemplate currentTroopTemplate = TroopUtils.GetTemplate(troopLevel);
				if( currentTroopTemplate != null && currentTroopTemplate.upgradeRewards.Length > 0) {
					//give
					foreach( BaseReward reward in currentTroopTemplate.upgradeRewards ) {
						Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
					}
					RewardDialog.EnqueueNoClaim(currentTroopTemplate.upgradeRewards, currentTroopTemplate.id, RewardSourceType.SrcTroopUnlock);
					justUnlockedTroop = currentTroopTemplate.troopUpgradePath;
                }
			} else {
				
				TroopUpgradePath rewardPath = Config.Shared.GetTroopUpgradePathById(troopUnlockReward.troopUpgradePath_id);
				Profile.Resources.Add(ResourceType.Spark, rewardPath.sparkOnDuplicateUnlock);
				ConfigUtils.TrackEventForAward("reward.receive", null, troopUnlockReward.troopUpgradePath_id);

			}
			
			return true;
		} else {
			Logger.ErrorCh(LogTypes.CONFIG, TrackedKeys.ERROR_ATTEMPTING_TO_LEVEL_UP_TROOP_TO_NONEXISTENT_LEVEL, "Can't add spark for " + troopUnlockReward.troopUpgradePath + ", troopLevel object not found and not creatable");
			return false;
		}
	}

	/// <summary>
	/// This is very messy temp code to make the modal dialog for extra troops work
	/// show it after the unlock modal but not if the unlock is not a new troop
	/// </summary>
	private TroopUpgradePath justUnlockedTroop;
	/// <summary>
	/// Compares by path id, so any instance of the same path matches.
	/// </summary>
	public bool HasJustUnlockedTroop(string upgradePathId) {
		return justUnlockedTroop != null && justUnlockedTroop.id == upgradePathId;
	}

	public void ClearJustUnlockedTroop() {
		justUnlockedTroop = null;
	}

	/// <summary>
	/// Picks greedily. Unlocked troops are sorted by power, highest first, and taken until the
	/// first shuttle's slot count is filled, skipping any troop whose identity is already picked.
	/// For example, with 3 slots and powers 50(X), 40(X), 30(Y), 20(Z), it picks 50 + 30 + 20 =
	/// 100. With no shuttles the slot count is 0, so the cached result is 0.
	/// </summary>
	public int GetMaxSquadPower() {
		if (maxSquadPower != -1) {
			return maxSquadPower;
		}
		maxSquadPower = 0;

		List<TroopTemplate> allUnlocked = GetTroopsUnlocked();
		allUnlocked.Sort((a, b) => TroopUtils.GetTroopPower(b, -1) - TroopUtils.GetTroopPower(a, -1));
		List<TroopTemplate> picked = new List<TroopTemplate>();

		int slots = 0;
		List<TroopShuttle> shuttles = GetShuttles();
		if (shuttles.Count > 0) {
			TroopShuttle first = shuttles[0];
			slots = first.GetNumberSlots();
		}

		foreach (TroopTemplate pick in allUnlocked) {
			if (picked.Count < slots) {

                bool foundDifferentType = true;
                // make sure it's a new unit type
                foreach (TroopTemplate t in picked)
                {
                    if (t != null && t.troopUpgradePath != null && pick.troopUpgradePath != null && t.troopUpgradePath.troopIdentity == pick.troopUpgradePath.troopIdentity)
                    {
                        foundDifferentType = false; ;
                    }
                }

                if (foundDifferentType)
                {
                    maxSquadPower += TroopUtils.GetTroopPower(pick, -1);
    				picked.Add(pick);
                }
			} else {
				break;
			}
		}

		return maxSquadPower;
	}

    /// <summary>
    /// Troops in shuttles with template index above 0 count at 80%, so a power-100 troop there adds
    /// 80. When the index-0 shuttle is not full, the single highest troop
    /// FindHighestLevelAvailableTroop returns is added once at full power.
    /// </summary>
    public float CurrentSquadPower()
    {
        float power = 0;
		List<TroopShuttle> shuttles = GetShuttles();
        foreach (TroopShuttle shuttle in shuttles)
        {
            foreach (TroopTemplate troop in shuttle.GetTroops())
            {
				if (shuttle.template.index > 0) {
                	power += TroopUtils.GetTroopPower(troop) * 0.8f;
				} else {
					power += TroopUtils.GetTroopPower(troop);
				}
            }
			if (!shuttle.IsFull() && shuttle.template.index == 0) {
				TroopTemplate highest = shuttle.FindHighestLevelAvailableTroop(this, shuttles);
				if (highest != null) {
					power += TroopUtils.GetTroopPower(highest);
				}
			}
        }
        return power;
    }
}
