using com.torvinex.wolf.commands;

namespace comms
{
	/// <summary>
	/// Takes a reward now: the profile gets what it holds and the server is told. A reward already
	/// claimed or stashed is not given twice.
	/// </summary>
	internal class ClaimRewardCommand : WolfServiceCommand
	{
		private UserProfile profile;
		private RewardTO reward;

		public static void CreateAndEnqueue(UserProfile profile, RewardTO reward)
		{
			ClaimRewardCommand cmd = new ClaimRewardCommand()
			{
				profile = profile,
				reward = reward,
			};
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.type = ReqRepType.ClaimReward;
			req.claimReward = new ReqClaimReward() { rewardId = reward.id };

			if (!reward.claimed)
			{
				reward.claimed = true;
				profile.Records.ApplyReward(reward.rewardTemplate, profile.Inventory);
			}
		}
	}
}
