/*
 * Keeps the player's boost counts in the profile's extra data, keyed by boost id, and raises
 * OnChanged only when a count actually changes. AddBoost and SpendBoost change the counts.
 * GetOwnedBoosts turns entries with a nonzero count into config boosts for display.
 * FinishedPopulatingFromTo runs after the profile has loaded and adds one boost for each unit of
 * each booster reward held in the user's inventory.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;

public class UserBoosts : PlayerComponent {
	public event Action OnChanged;
	public void AddBoost(string boostId) {

		var existing = ArrayUtils.Find(profileExtraTo.boosts, (b) => {
			return b.id == boostId;
		});
		// An unknown id gets an entry that starts at zero, so the increment below leaves it at
		// one.
		if (existing == null) {
			existing = new OwnedBoostTO {
				id = boostId, count = 0
			};
			ArrayUtils.AddToArray(ref profileExtraTo.boosts, existing);
		}
		existing.count++;
		if (OnChanged != null) {
			OnChanged();
		}
	}

	public void SpendBoost(BattleBoost boost) {
		if (boost != null) {
			SpendBoost(boost.id);
		}
	}
	public void SpendBoost(string boost) {
		//spend one of the player's boosts
		var ownedBoost = ArrayUtils.Find(profileExtraTo.boosts, (b) => b.id == boost);
		if (ownedBoost != null) {
			// Spending at zero is ignored and fires no event, so counts never go below zero.
			if (ownedBoost.count > 0) {
				ownedBoost.count--;
				if (OnChanged != null) {
					OnChanged();
				}
			}
		}
	}

	public List<OwnedBoost> GetOwnedBoosts(Predicate<BattleBoost> filter = null) {
		var owned = new List<OwnedBoost>();
		foreach (var boost in profileExtraTo.boosts) {
			if (boost.count == 0) {
				continue;
			}
			BattleBoost b = Config.Shared.GetBoostById(boost.id);
			if (b != null) {
				if (filter == null || filter(b)) {
					// Stored entries that resolve to the same config boost are merged: entries
					// with counts 2 and 3 give one OwnedBoost with Count 5.
					var storedBoost = owned.Find((ob) => ob.boost == b);
					if (storedBoost == null) {
						storedBoost = new OwnedBoost(b);
						owned.Add(storedBoost);
					}
					storedBoost.Count += boost.count;
				}
			}
		}
		return owned;
	}

	public BattleBoost GetLastUsedBoost() {
		var profileExtra = this.profileExtraTo;

		// Reading the last boost creates an empty setup as a side effect when none was stored.
		if (profileExtra.previousBattleSetup == null) {
			profileExtra.previousBattleSetup = new BattleSetupTO();
		}
		var recentlyUsedBoost = profileExtra.previousBattleSetup.selectedBattleBoostId;
		if (!string.IsNullOrEmpty(recentlyUsedBoost)) {
			return Config.Shared.GetBoostById(recentlyUsedBoost);
		}
		return null;
	}

	public override void FinishedPopulatingFromTo() {
		var user = Profile as UserProfile;
		if (user != null) {
			if (user.Inventory != null) {
				foreach (InventoryItemTO inv in user.Inventory.Items) {
					if (inv.reward != null && inv.reward is BattleBoosterReward) {
						// These are added on top of the counts already stored, and each unit fires
						// OnChanged on its own.
						for (int c = 0; c < inv.count; c++) {
							AddBoost((inv.reward as BattleBoosterReward).boost_id);
						}		
					}
				}
			}
		}
	}
}

public class OwnedBoost {
	public BattleBoost boost;
	public int Count;

	public OwnedBoost(BattleBoost b) {
		this.boost = b; ;
	}
}
