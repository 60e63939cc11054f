using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Tells the server that a store purchase of a bundle is about to start, and gives it the chance
	/// to refuse. It is sent at once; the caller hears either that the server let the purchase go on,
	/// or that it refused or could not be reached.
	/// </summary>
	internal class StartPurchaseCommand : WolfServiceCommand
	{
		private InAppPurchaseBundle bundle;

		public static void Request(InAppPurchaseBundle bundle, Action<RespStartPurchase> onAccepted, Action onRefused)
		{
			StartPurchaseCommand cmd = new StartPurchaseCommand() { bundle = bundle };
			cmd.Execute(resp =>
			{
				if (resp != null && resp.status == RespStatus.OK && resp.startPurchase != null
					&& resp.startPurchase.result == RespStartPurchase.Result.Ok)
				{
					onAccepted(resp.startPurchase);
				}
				else
				{
					Logger.WarnCh("iap", "StartPurchase refused for ", bundle.id, resp == null ? string.Empty : " " + resp.status + " " + resp.errorMessage);
					onRefused();
				}
			}, onRefused);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.type = ReqRepType.StartPurchase;
			req.startPurchase = new ReqStartPurchase()
			{
				bundleId = bundle.id,
				skuId = bundle.sku_id,
			};
		}
	}
}
