using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The shop's featured chest. The config's highlights take turns, each for its secondsInterval,
/// among those that have text and art for the player's faction; the tile shows the current one
/// with the time it has left, and its button buys the chest as the chest's own tile would.
/// </summary>
public class ShopHighlightedDialogItem : MonoBehaviour
{
	[SerializeField]
	UILabel headlineLabel;
	[SerializeField]
	UILabel bodyLabel;
	[SerializeField]
	UIScalingSprite image;
	[SerializeField]
	ResourceAmountSymbol cost;
	[SerializeField]
	ButtonSymbol buyButton;
	[SerializeField]
	Countdown countdown;

	/// <summary>
	/// Whether a highlight is showing now for the player's faction.
	/// </summary>
	public static bool HasValidHighlight()
	{
		return GetCurrent() != null;
	}

	public void SetUp()
	{
		Highlight current = GetCurrent();
		if (current == null)
		{
			gameObject.SetActive(false);
			return;
		}

		PopulateUtil.Activate(headlineLabel, Lang.Tran(current.details.headline));
		PopulateUtil.Activate(bodyLabel, Lang.Tran(current.details.bodyText));
		if (image != null && current.details.uiImage != null)
		{
			ResourceLoader.Instance.LoadInto(image, current.details.uiImage, true);
		}
		if (cost != null)
		{
			cost.SetCost(current.chest.cost);
		}
		if (countdown != null && current.ends != null)
		{
			countdown.SetTargetTime(current.ends.Value);
		}
		if (buyButton != null)
		{
			ShopChestItem chest = current.chest;
			buyButton.ResetOnClick(button => Buy(chest));
		}
	}

	static void Buy(ShopChestItem chest)
	{
		// Paying the cost comes first; the chest is bought only when that succeeds.
		Requirements.Act(chest.cost, delegate(RequirementActionResult result)
		{
			if (result.Success)
			{
				comms.BuyChestCommand.StartCoroutine(chest, string.Empty);
			}
		});
	}

	class Highlight
	{
		public ShopChestItem chest;
		public ShopHighlightFactionItem details;
		public DateTime? ends;
	}

	/// <summary>
	/// The highlights with a chest and details for the player's faction take turns in config
	/// order, each for the first one's secondsInterval; with a turn of 0 seconds the first one
	/// stays.
	/// </summary>
	static Highlight GetCurrent()
	{
		if (!Session.HasProfile)
		{
			return null;
		}
		FactionConfig faction = Session.Instance.Profile.Faction.Faction;
		var valid = new List<Highlight>();
		int interval = 0;
		foreach (ShopHighlightedItem item in Config.Shared.shopHighlightedItems)
		{
			if (item == null || item.chestId == null)
			{
				continue;
			}
			ShopHighlightFactionItem details = Array.Find(item.factionDetails, d => d != null && (d.faction == null || d.faction == faction));
			if (details != null)
			{
				if (valid.Count == 0)
				{
					interval = item.secondsInterval;
				}
				valid.Add(new Highlight { chest = item.chestId, details = details });
			}
		}
		if (valid.Count == 0)
		{
			return null;
		}
		if (interval <= 0)
		{
			return valid[0];
		}

		long turn = ServerTime.Instance.GetCurrentTimeLong() / 1000L / interval;
		Highlight current = valid[(int)(turn % valid.Count)];
		current.ends = DateUtils.UnixTimeStampSecondsToDateTime((turn + 1) * interval);
		return current;
	}
}
