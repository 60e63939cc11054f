/*
 * Wraps the player's inventory collection, where each item pairs a reward with a count, and raises
 * InventoryChanged after each change. Adding merges into the first item that
 * ConfigUtils.CanAggregate matches, or else appends a new item. Consuming decrements that item,
 * removes it at zero and applies the reward through the user's records. The collection is created
 * lazily and is replaced as a whole when loading from a PlayerTO.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;

public class UserInventory : PlayerComponent {
	public event Action InventoryChanged;
	public InventoryItemTO[] Items {
		get {
			return inventoryTo.items;
		}
	}

	InventoryCollectionTO _inventoryTo;
	public InventoryCollectionTO inventoryTo {
		get {
			// Lazy creation means callers never get a null collection, even before any load.
			if (_inventoryTo == null) {
				_inventoryTo = new InventoryCollectionTO();
			}
			return _inventoryTo;
		}
	}

	public void clear() {
		ArrayUtils.ClearArray(ref this.inventoryTo.items);
		if (this.InventoryChanged != null) {
			this.InventoryChanged();
		}
	}

	public void add(BaseReward baseReward) {
		foreach (InventoryItemTO item in this.inventoryTo.items) {
			// Only the first matching item is incremented, so the reward goes into a single stack.
			if (ConfigUtils.CanAggregate(item.reward, baseReward)) {
				item.count++;
				if (this.InventoryChanged != null) {
					this.InventoryChanged();
				}
				return;
			}
		}

		ArrayUtils.AddToArray(ref this.inventoryTo.items, new InventoryItemTO { count = 1, reward = baseReward });
		if (this.InventoryChanged != null) {
			this.InventoryChanged();
		}
	}

	public UserRecords.RewardResults? consume(BaseReward baseReward) {
		var items = this.inventoryTo.items;
		foreach (InventoryItemTO item in items) {
			if (ConfigUtils.CanAggregate(item.reward, baseReward)) {
				item.count--;
				// An item that reaches zero is removed; if nothing matches, null is returned and
				// nothing changes.
				if (item.count == 0) {
					ArrayUtils.RemoveFromArray(ref this.inventoryTo.items, item);
				}
				// The reward is applied after the count has been updated, and the event fires only
				// after the reward has been applied.
				var rewardResults = ((UserProfile)this.Profile).Records.ApplyReward(baseReward, this);
				if (this.InventoryChanged != null) {
					this.InventoryChanged();
				}
				return rewardResults;
			}
		}
		return null;
	}

	public int GetRoosterCount() {
		int count = 0;
		// The last inventory view time is converted to Unix milliseconds so it can be compared
		// with each item's updatedTime.
		var lastRoosterDate = RoosterUtils.GetRoosterValueAsTime(RoosterType.InventoryViewTime);
		var lastRoosterTimeStamp = DateUtils.DateTimeToUnixMSTimestamp(lastRoosterDate);

		foreach (var item in Items) {
			//if an item was modified after the last rooster date, we will show that as an update.
			if (item.updatedTime > lastRoosterTimeStamp) {
				count++;
			}
		}
		return count;
	}

	public InventoryItemTO FindOwnedChest(ClientChestTemplate chestConfig) {
		foreach (InventoryItemTO i in this.Items) {
			if (i.reward != null && i.reward is ChestReward && (i.reward as ChestReward).chestId_id == chestConfig.id) {
				return i;
			}
		}
		return null;
	}

	public InventoryItemTO FindOwnedChest(ShopChestItem chestConfig) {
		foreach (InventoryItemTO i in this.Items) {
			if (i.reward != null && i.reward is ChestReward && (i.reward as ChestReward).chestId_id == chestConfig.id) {
				return i;
			}
		}
		return null;
	}

	public InventoryItemTO[] GetSupplyDrops() {
		InventoryItemTO[] objs = ArrayUtils.FindAll(this.Items, item => {
			if (item.reward is ChestReward) {
				var clientChestTemplate = Config.Shared.GetClientChestById((item.reward as ChestReward).chestId_id);
				// Chests whose id is not in config are not counted as supply drops.
				return clientChestTemplate != null && clientChestTemplate.supplyDrop;
			}
			return false;
		});
		return objs;
	}

	public override void PopulateToTO(PlayerTO to) {
		to.inventory = this.inventoryTo;
	}

	public override void PopulateFromTO(PlayerTO to) {
		// A TO with no inventory resets this to an empty collection rather than keeping the old
		// one.
		if (to.inventory == null) {
			_inventoryTo = new InventoryCollectionTO();
		}
		else {
			_inventoryTo = to.inventory;
		}
	}
}
