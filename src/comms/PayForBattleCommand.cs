using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Pays what a campaign battle costs once it has started: the cost is taken from the player's
	/// resources here, and the server is told which battle was paid for.
	/// </summary>
	public class PayForBattleCommand : WolfServiceCommand
	{
		private PlayerCampaignNode node;

		public static void EnqueueForCampaign(PlayerCampaignNode node)
		{
			if (node == null)
			{
				return;
			}
			Session.Instance.Network.Enqueue(new PayForBattleCommand { node = node });
		}

		protected override void Execute(WolfServiceReq req)
		{
			Resource cost = node.GetCostToPlay();
			if (ConfigUtils.HasCost(cost))
			{
				Session.Instance.Profile.Resources.Spend(cost.type, cost.amount);
			}
			req.payForBattle = new ReqPayForBattle
			{
				campaignGroupId = node.Group.GroupTemplate.id,
				campaignNodeId = node.NodeTemplate.id,
				cost = cost,
			};
		}
	}
}
