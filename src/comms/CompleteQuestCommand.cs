/*
 * Completes a quest locally and tells the server. Execute reports ig.quest.collect with the
 * quest's upgrade path and progress, records the completion at server time, and awards the
 * achievement. It then attaches the request, applies each reward and queues a reward dialog for
 * those that applied.
 */
using System.Collections.Generic;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;


namespace comms
{
	public class CompleteQuestCommand : WolfServiceCommand
	{
		private QuestTemplate template;

		protected override void Execute(WolfServiceReq req)
		{
			UserProfile profile = Session.Instance.Profile;
			
			// Progress is read here, before the completion is recorded below.
			QuestStatus questToComplete = profile.Quests.GetQuestStatus(template);
			Analytics.TrackEvent("ig.quest.collect", new Dictionary<string, string>() {
				{ "ig_item_group", Config.Shared.GetQuestById(template.id).upgradePath },
				{ "ig_item", template.id },
				{ "ig_progress", questToComplete.GetPercentageProgress().ToString() },
			});
			
			profile.Quests.AddCompletedQuest(new CompletedQuestTO () { 
				id = this.template.id, 
				completedTime = ServerTime.Instance.GetCurrentTimeLong() 
			});
			WolfSocial.AwardAchievement(template);

			req.completeQuest = new ReqCompleteQuest() {
				questId = this.template.id,
			};

			List<BaseReward> rewardsToApply = new List<BaseReward>();
			foreach (BaseReward reward in template.rewards) {
				UserRecords.RewardResults results = Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
				if (results.applied) {
					rewardsToApply.Add(reward);
				}
			}

			// Only applied rewards are shown, with the quest id as their source; if none applied,
			// no dialog is queued.
			if (rewardsToApply.Count > 0) {
				RewardDialog.EnqueueNoClaim(rewardsToApply, template.id, RewardSourceType.Quest, overwriteSource: false);
			}
		}

        public static void CreateAndEnqueue(QuestTemplate template)
		{
			CompleteQuestCommand cmd = new CompleteQuestCommand
			{
				template = template
			};

            Session.Instance.Network.Enqueue(cmd);
		}
	}
}
