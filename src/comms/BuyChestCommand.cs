using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// Buys a shop chest: its cost is spent and, for a scheduled shop item, the purchase recorded;
	/// the server answers with what the chest held, which the chest dialog then shows being opened.
	/// A quick-load transition covers the wait. With mocked comms no chest can be bought.
	/// </summary>
	internal class BuyChestCommand : WolfServiceCommand
	{
		private ShopChestItem chest;
		private string itemId;

		internal override bool isRPC
		{
			get { return true; }
		}

		public static Coroutine StartCoroutine(ShopChestItem chest, string itemId)
		{
			BuyChestCommand cmd = new BuyChestCommand()
			{
				chest = chest,
				itemId = itemId,
			};
			return Session.Instance.StartCoroutine(cmd.Run());
		}

		private IEnumerator Run()
		{
			Transition.Lock transitionLock = Transition.Show(TransitionType.QuickLoad);
			WolfServiceResult result = new WolfServiceResult();
			yield return Session.Instance.StartCoroutine(Execute(result));
			transitionLock.Release();

			WolfServiceResp resp = result.Response;
			if (resp != null && resp.status == RespStatus.OK && resp.buyChest != null && resp.buyChest.reward != null)
			{
				Session.Instance.Profile.Records.RecentRewards.Add(resp.buyChest.reward);
				ChestDialog.Show(resp.buyChest.reward);
			}
			else
			{
				Logger.WarnCh("comms", "BuyChest of ", chest.id, " got no chest", resp == null ? " (offline)" : " " + resp.status + " " + resp.errorMessage);
				BasicDialog.Show(Lang.Tran("buy-chest-failed", "The chest could not be opened now. Please try again later."));
			}
		}

		/// <summary>
		/// Without a server nobody can say what the chest holds, so nothing is bought or spent.
		/// </summary>
		internal override void HandleMocked()
		{
			HandleOffline();
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.type = ReqRepType.BuyChest;
			req.buyChest = new ReqBuyChest()
			{
				shopChestId = chest.id,
				itemId = itemId ?? string.Empty,
			};

			UserProfile profile = Session.Instance.Profile;
			if (profile != null)
			{
				if (chest.cost != null && chest.cost.amount > 0)
				{
					profile.Resources.Spend(chest.cost.type, chest.cost.amount);
				}
				if (!string.IsNullOrEmpty(itemId))
				{
					profile.ScheduledItems.ItemPurchased(itemId, ServerTime.Instance.GetCurrentTimeLong());
				}
			}
		}
	}
}
