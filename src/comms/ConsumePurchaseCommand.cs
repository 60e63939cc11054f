/*
 * Redeems a store purchase with the server. CreateAndExecute runs it immediately as an RPC under a
 * QuickLoad transition. Execute sends the serialized receipt with the store type and notifies
 * WolfIAP, and HandleResponse releases the lock.
 */
using com.torvinex.wolf.commands;
using OnePF;


namespace comms
{
	internal class ConsumePurchaseCommand : WolfServiceCommand
	{
		Purchase purchase;
		Transition.Lock transitionLock;

		internal override bool isRPC {
			get {
				return true;
            }
        }


        public static void CreateAndExecute(Purchase purchase)
		{
			ConsumePurchaseCommand cmd = new ConsumePurchaseCommand();
			cmd.purchase = purchase;
			cmd.transitionLock = Transition.Show(TransitionType.QuickLoad);
            
            Session.Instance.StartCoroutine(cmd.Execute(new WolfServiceResult()));
		}
		

		protected override void Execute(WolfServiceReq req)
		{
			req.consumePurchase = new ReqConsumePurchase() {
				receiptJson = purchase.Serialize(),
				storeType = WolfIAP.GetStoreType(),
			};
			WolfIAP.OnConsume(purchase.Sku);
		}
		

		internal override void HandleResponse(WolfServiceResp resp)
		{
			transitionLock.Release();
			base.HandleResponse(resp);

			// OpenIAB consumes the purchase only when the server does not ask for a retry; WolfIAP
			// is told the outcome either way.
			if (!resp.consumePurchase.retry) {
				OpenIAB.consumeProduct(purchase);
			}
			WolfIAP.OnConsumeFinished(resp.consumePurchase);
		}
	}
}
