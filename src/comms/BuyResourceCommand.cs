/*
 * Records a resource purchase. CreateAndEnqueue packs the bought and spent resources, plus an
 * optional tracking id and item id, into a command on the session network queue. When the queue
 * runs Execute, the player's stored resources change at once: the spent amount is taken away and
 * the bought amount is added. Execute then attaches the request and sends an ig.buy analytics
 * event.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;


namespace comms
{
	internal class BuyResourceCommand : WolfServiceCommand {
		private Resource purchaseResource;
		private Resource spendResource;
		private string transactionTrackingId;
		private string transactionItemId;

		public static void CreateAndEnqueue(Resource purchaseResource, Resource spendResource, string transactionTrackingId = null, string itemId = null) 
		{
			WolfNetwork network = Session.Instance.Network;
			BuyResourceCommand cmd = new BuyResourceCommand() 
			{
				purchaseResource = purchaseResource,
				spendResource = spendResource,
				transactionTrackingId = transactionTrackingId,
				transactionItemId = itemId,
			};

			network.Enqueue(cmd);
		}

		protected override void Execute (WolfServiceReq req) 
		{
			UserProfile profile = Session.Instance.Profile;
			if (profile != null) 
			{
				//Avoid closure over req
				ReqBuyResource reqBuyResource = new ReqBuyResource() 
				{ 
					purchaseResource = this.purchaseResource,
					spendResource = this.spendResource
				};

				// Spending comes before adding, and both happen locally before any server reply.
				// With a null profile nothing changes and only a warning is logged.
				profile.Resources.Spend(reqBuyResource.spendResource.type, reqBuyResource.spendResource.amount);
				profile.Resources.Add(reqBuyResource.purchaseResource.type, reqBuyResource.purchaseResource.amount);

				req.buyResource = reqBuyResource;

				// ig_item falls back to the purchased resource type when no item id was given.
				Dictionary<string,string> data = new Dictionary<string,string>() {
					{"ig_item", !string.IsNullOrEmpty(transactionItemId) ? transactionItemId : purchaseResource.type.ToString() },
					{"ig_item_currency_type", purchaseResource.type.ToString()},
					{"ig_item_quantity", purchaseResource.amount.ToString()},
					{"ig_currency_type_spend", spendResource.type.ToString()},
					{"ig_currency_quantity_spend", spendResource.amount.ToString()},
					{"ig_item_group", "resource"},
				};
				// transaction_id is added only for a non-empty tracking id.
				if (!string.IsNullOrEmpty(transactionTrackingId)) {
					data["transaction_id"] = transactionTrackingId;
				}
				Analytics.TrackEvent("ig.buy", data);
			} 
			else 
			{
				Logger.WarnCh("comms", "Executed BuyResourceCommand but owner's profile is null.");
			}
		}

	}
}
