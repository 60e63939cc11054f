using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Saves how a campaign battle went, once it is finished: a win completes the node, the
	/// resources raided are kept on the node and added to the player's, and the troops get their
	/// experience. The battle director's save state says when the server has it.
	/// </summary>
	public class SaveCampaignCommand : WolfServiceCommand
	{
		private PlayerCampaignNode node;
		private BattleDirector director;
		private BattleResultTO result;

		public static void CreateAndEnqueue(PlayerCampaignNode node, TileWorld world)
		{
			if (node == null || world == null)
			{
				return;
			}
			BattleDirector director = world.FindComponent<BattleDirector>();
			BattleResultTO result = world.Setup.PopulateToBattleResult(world);
			result.attackerWon = director != null && director.AttackerWon;
			result.destruction = director != null && director.DestructionAvaviable > 0 ? director.GetDestructionDonePercent() : 0;
			result.campaignId = node.NodeTemplate.id;

			SaveCampaignCommand cmd = new SaveCampaignCommand { node = node, director = director, result = result };
			if (director != null)
			{
				director.SaveState = BattleSaveState.Saving;
			}
			cmd.Execute(resp => cmd.Saved(BattleSaveState.Saved), () => cmd.Saved(BattleSaveState.NotSaved));
		}

		private void Saved(BattleSaveState state)
		{
			if (director != null)
			{
				director.SaveState = state;
			}
		}

		protected override void Execute(WolfServiceReq req)
		{
			UserProfile profile = Session.Instance.Profile;
			bool won = director != null && director.UserWon;
			if (won)
			{
				node.Completed = true;
			}
			if (director != null)
			{
				node.Raided.Add(director.StolenResources);
				profile.Resources.Add(director.StolenResources);
			}
			node.Started = true;
			if (result.troopsExperienceEarned != null)
			{
				profile.Troops.AddExperience(result);
			}

			req.saveCampaign = new ReqSaveCampaign
			{
				campaignGroupId = node.Group.GroupTemplate.id,
				campaignNodeId = node.NodeTemplate.id,
				completed = node.Completed,
				raided = node.Raided.CreateTos(),
				result = result,
			};
		}
	}
}
