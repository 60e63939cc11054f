/*
 * Consumes an inventory reward. CreateAndEnqueue queues the command. CreateAndExecute instead
 * shows a QuickLoad transition, marks the command as RPC and starts its result-based Execute as a
 * coroutine right away. Execute attaches the reward, consumes it from the inventory and sends back
 * any resulting reward data. HandleResponse and HandleMocked release the transition lock when one
 * exists.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using OnePF;


namespace comms
{
	public class ConsumeInventoryCommand : WolfServiceCommand
	{
		UserProfile profile;
		BaseReward reward;
		Transition.Lock transitionLock;
		/// <summary>
		/// False by default, so only commands built by CreateAndExecute report isRPC as true.
		/// </summary>
		private bool _isRPC = false;


		internal override bool isRPC {
			get {
				return _isRPC;
			}
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.consumeInventory = new ReqConsumeInventory() { reward = reward };
			req.type = ReqRepType.ConsumeInventory;
			
			UserRecords.RewardResults? results = profile.Inventory.consume(reward);
			// this is what the server received, so the data has to get sent to him.
			if (results.HasValue)
			{
				req.consumeInventory.data = results.Value.PopulateToTO();
			}

			// Currency that came from a chest also raises the resource's chest stat by the
			// resource amount, when its template names such a stat.
			if (reward is CurrencyReward && reward.sourceType == RewardSourceType.Chest) {
				Resource resource = ((CurrencyReward) reward).resource;
				ResourceTemplate resTempl = ConfigUtils.GetResourceTemplateByType(resource.type);
				if (resTempl != null && resTempl.chestStatId != null) {
					profile.Stats.AddStat(resTempl.chestStatId.id, resource.amount);
				}
			}
		}

		public static ConsumeInventoryCommand CreateAndEnqueue(UserProfile profile, BaseReward reward)
		{
			ConsumeInventoryCommand cmd = new ConsumeInventoryCommand();
			cmd.profile = profile;
			cmd.reward = reward;
			
			Session.Instance.Network.Enqueue(cmd);
			return cmd;
		}

		public static void CreateAndExecute(UserProfile profile, BaseReward reward)
		{
			ConsumeInventoryCommand cmd = new ConsumeInventoryCommand();
			cmd.profile = profile;
			cmd.reward = reward;
			cmd.transitionLock = Transition.Show(TransitionType.QuickLoad);
			cmd._isRPC = true;

            Session.Instance.StartCoroutine(cmd.Execute(new WolfServiceResult()));
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			if (transitionLock != null) {
				transitionLock.Release();
			}
			base.HandleResponse(resp);
		}

		internal override void HandleMocked()
		{
			profile.Inventory.consume(reward);
			if (transitionLock != null) {
				transitionLock.Release();
			}
		}
	}
}
