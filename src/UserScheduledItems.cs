using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// When the player last bought each scheduled shop item (an item with a cooldown in hours). A
/// purchase is recorded by the command that buys the item, and announced; the times are kept with
/// the profile.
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

	/// <summary>
	/// The last purchase times as the profile keeps them: the item id and the time.
	/// </summary>
	public void PopulateFromTOs(PlayerStatTO[] tos)
	{
		lastPurchaseTimes.Clear();
		if (tos == null)
		{
			return;
		}
		foreach (PlayerStatTO to in tos)
		{
			if (to != null && !string.IsNullOrEmpty(to.id))
			{
				lastPurchaseTimes[to.id] = to.value;
			}
		}
	}

	public PlayerStatTO[] PopulateToTOs()
	{
		List<PlayerStatTO> list = new List<PlayerStatTO>();
		foreach (KeyValuePair<string, long> pair in lastPurchaseTimes)
		{
			list.Add(new PlayerStatTO { id = pair.Key, value = pair.Value });
		}
		return list.ToArray();
	}
}
