using com.torvinex.wolf.commands;

namespace comms
{
	/// <summary>
	/// Keeps a reward for later: it goes into the profile's inventory and the server is told. A
	/// reward already claimed or stashed is not kept twice.
	/// </summary>
	internal class StashRewardCommand : WolfServiceCommand
	{
		private UserProfile profile;
		private RewardTO reward;

		public static void CreateAndEnqueue(UserProfile profile, RewardTO reward)
		{
			StashRewardCommand cmd = new StashRewardCommand()
			{
				profile = profile,
				reward = reward,
			};
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.type = ReqRepType.StashReward;
			req.stashReward = new ReqStashReward() { rewardId = reward.id };

			if (!reward.claimed)
			{
				reward.claimed = true;
				profile.Inventory.add(reward.rewardTemplate);
			}
		}
	}
}
