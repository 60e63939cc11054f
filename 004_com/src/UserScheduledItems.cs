using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// When the player last bought each scheduled shop item (an item with a cooldown in hours). A
/// purchase is recorded by the command that buys the item, and announced.
/// </summary>
public class UserScheduledItems
{
	readonly Dictionary<string, long> lastPurchaseTimes = new Dictionary<string, long>();

	/// <summary>
	/// Raised with the item id after a purchase is recorded.
	/// </summary>
	public event Action<string> OnScheduledItemPurchased;

	/// <summary>
	/// Server time in milliseconds of the item's last purchase; null when it was never bought.
	/// </summary>
	public long? GetLastPurchaseTimeForItem(string itemId)
	{
		long time;
		if (itemId != null && lastPurchaseTimes.TryGetValue(itemId, out time))
		{
			return time;
		}
		return null;
	}

	/// <summary>
	/// Whether the item's cooldown since its last purchase has run out (or it was never bought).
	/// </summary>
	public bool IsItemReady(ShopCategoryItem item)
	{
		long? last = GetLastPurchaseTimeForItem(item.itemId);
		if (last == null)
		{
			return true;
		}
		TimeSpan since = ServerTime.Instance.GetCurrentTime() - DateUtils.UnixTimeStampToDateTime(last.Value);
		return since.TotalHours >= item.scheduledCoolDownInHours;
	}

	/// <summary>
	/// Records a purchase of the item at the given server time in milliseconds.
	/// </summary>
	public void ItemPurchased(string itemId, long serverTimeMs)
	{
		if (string.IsNullOrEmpty(itemId))
		{
			return;
		}
		lastPurchaseTimes[itemId] = serverTimeMs;
		if (OnScheduledItemPurchased != null)
		{
			OnScheduledItemPurchased(itemId);
		}
	}
}
