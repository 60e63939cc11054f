using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class TroopShuttle {
	public ShuttleTemplate template;

	private int index;

	//Grids dont know about IDs so we have to store full objects so we inflate the same way when we load into battle.
	private Dictionary<TroopTemplate, int> troops = new Dictionary<TroopTemplate, int>();

	public TroopShuttle(ShuttleTemplate shuttle, int index) {
		this.template = shuttle;
		this.index = index;
	}

	public int GetIndex() {
		return this.index;
	}

	public void AddTroop(TroopTemplate troop, int techniqueLevel = 0) {
		troops[troop] = techniqueLevel;
	}

	public List<TroopTemplate> GetTroops() {
		var troopList = new List<TroopTemplate>();

		if (troops != null) {
			foreach (var keyValue in troops) {
				troopList.Add(keyValue.Key);
			}
		}
		return troopList;
	}

	public Dictionary<TroopTemplate, int> GetTroopsAndLevels() {
		return this.troops;
	}

	public int GetTroopCount() {
		return this.troops.Count;
	}

	public bool SwapIn(TroopTemplate newTroop, int newTroopLevel, TroopTemplate oldTroop) {
		// Fails when oldTroop is absent or newTroop is already aboard, so a troop is never
		// duplicated; a null newTroop just empties the slot.
		if (this.TroopsContains(oldTroop) && !this.TroopsContains(newTroop)) {
			RemoveTroop(oldTroop);
			if (newTroop != null) {
				AddTroop(newTroop, newTroopLevel);
			}
			return true;
		}
		return false;
	}

	private void RemoveTroop(TroopTemplate troop) {
		if (troop != null && troops.ContainsKey(troop)) {
			troops.Remove(troop);
		}
	}

	private bool TroopsContains(TroopTemplate troop) {
		return troop != null && troops != null && troops.ContainsKey(troop);
	}

	public void ClearTroops() {
		this.troops.Clear();
	}

	public void UpdateTroops(PlayerProfile profile) {
		var updatedTroops = new Dictionary<TroopTemplate, int>();
		foreach (var troop in troops.Keys) {
			if (troop != null) {
				// Looks up the player's current template for the same upgrade path, so a stale
				// template is replaced; troops the lookup no longer returns are dropped.
				var updatedTemplate = profile.Troops.GetTemplateByUpgradePath(troop.troopUpgradePath); //the player could have upgrades/skinned the troop
				if (updatedTemplate != null) {
					updatedTroops[updatedTemplate] = profile.Troops.GetTechniqueLevelForTemplate(updatedTemplate);
				}
			}
			
		}
		// The map is rebuilt rather than edited because keys cannot change while iterating.
		troops = updatedTroops;
	}

	public static bool ShouldFillShuttles() {
		return GameFeatures.Instance.Shuttle_AutoFillEmptySpaces;
	}

	public bool IsFull() {
		// Uses ==, so a shuttle holding more troops than slots does not count as full.
		return GetTroopCount() == GetNumberSlots();
	}

	public int GetNumberSlots() {
		return template == null ?  0 :template.numSlots;
	}

	public bool IsReinforcements() {
		// Index 0 is the main shuttle; any higher index is reinforcements.
		return index > 0;
	}

	/// <summary>
	/// find the highest level troop not already in any shuttle
	/// </summary>
	/// <returns>The available troop level.</returns>
	public TroopTemplate FindHighestLevelAvailableTroop(PlayerTroops playerTroops, List<TroopShuttle> allShuttles) {
		TroopTemplate highestLevelTemplate = null;

		//walk through all troops in a player troop, check to make sure this shuttle doesnt already contain it.
		if (playerTroops != null) {
			var availableTroops = playerTroops.GetTroopsAvailableForBattle();
			foreach (var troopInventoryTemplate in availableTroops) {
				var troopNotNeeded = true; //once we determine the player has access to this troop we check if any shuttle already has this troop. if so we don't need to do anything.
				// A troop counts as taken if any shuttle, this one included, holds the same
				// template or any troop of the same identity.
				foreach (TroopShuttle shuttle in allShuttles) {
					if (shuttle.ContainsTroop(troopInventoryTemplate)) {
						troopNotNeeded = false;
					}
					foreach (TroopTemplate troop in shuttle.GetTroops()) {
						if (troop != null && troop.troopUpgradePath != null && troopInventoryTemplate.troopUpgradePath != null &&
							troop.troopUpgradePath.troopIdentity == troopInventoryTemplate.troopUpgradePath.troopIdentity) {

							troopNotNeeded = false;
						}
					}
				}

				if (troopNotNeeded) {
					// Strict greater-than keeps the first troop seen when levels tie.
					if (highestLevelTemplate == null || troopInventoryTemplate.level > highestLevelTemplate.level) { //tie breaker is 1st seen.
						highestLevelTemplate = troopInventoryTemplate;
					}
				}
			}
		}
		return highestLevelTemplate;
	}


	public void SwapOutUnavailableTroop(TroopTemplate troopTemplate, PlayerTroops playerTroops, List<TroopShuttle> allShuttles) {
		if (troops.ContainsKey(troopTemplate)) {
			troops.Remove(troopTemplate);
			// Removal happens first so the removed troop's identity no longer blocks it or another
			// level of it from being picked, unless it is still in another shuttle.
			var replacementTroop = FindHighestLevelAvailableTroop(playerTroops, allShuttles);
			if (replacementTroop != null) {
				var techLevel = playerTroops.GetTechniqueLevelForTemplate(replacementTroop);
				troops[replacementTroop] = techLevel;
			}
		}
	}

	private bool ContainsTroop(TroopTemplate temp) {
		return troops != null && troops.ContainsKey(temp);
	}

	public void ConsiderSwappingInUpgradedTroop(TroopTemplate nextTroopTemplate, int techniqueLevel) {
		if (nextTroopTemplate != null) {
			TroopTemplate troopToBeRemoved = null;
			if (troops != null) {
				foreach (var troop in troops.Keys) {
					// The last matching troop on the same upgrade path wins; nothing is added when
					// the shuttle held no troop of that path.
					if (troop != null && troop.troopUpgradePath == nextTroopTemplate.troopUpgradePath) {
						troopToBeRemoved = troop;
					}
				}
			}

			if (troopToBeRemoved != null && troops.ContainsKey(troopToBeRemoved)) {
				this.troops.Remove(troopToBeRemoved);
				troops[nextTroopTemplate] = techniqueLevel;
			}
		}
	}

	public static bool ShouldEmptyShuttles() {
		return ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.EmptyShuttleOnTroopSelect);
	}
}
