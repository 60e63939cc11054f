using System;
using com.torvinex.wolf.commands;

/// <summary>
/// The player has been given a reward (e.g. a chest won in a contest). It is shown in the reward
/// dialog, unless a screen has taken over the handling of rewards (OverrideRewardHandler) and its
/// handler says it has dealt with this one.
/// </summary>
public class RewardNotification : NotificationBase
{
	static Func<RewardTO, bool> rewardHandler;

	private RewardTO reward;

	/// <summary>
	/// Hands the rewards that arrive to the handler first; a reward it returns false for goes to
	/// the reward dialog as usual.
	/// </summary>
	public static void OverrideRewardHandler(Func<RewardTO, bool> handler)
	{
		rewardHandler = handler;
	}

	public static void ResetRewardHandler()
	{
		rewardHandler = null;
	}

	public override void PopulateFromTo(NotificationTO notificationTo)
	{
		base.PopulateFromTo(notificationTo);
		reward = notificationTo.reward;
	}

	protected override void OnAddedNonHistoric(NotificationPeriod period)
	{
		base.OnAddedNonHistoric(period);
		if (reward == null) {
			return;
		}
		Profile.Records.RecentRewards.Add(reward);
		if (rewardHandler != null && rewardHandler(reward)) {
			return;
		}
		RewardDialog.Enqueue(reward);
	}
}
