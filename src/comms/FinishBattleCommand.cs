using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Reports the result of a battle against another player once it is finished. The player keeps
	/// what the attack raided and the troops their experience. The battle director's save state says
	/// when the server has it; once it has, the attack is in the player's battle log.
	/// </summary>
	public class FinishBattleCommand : WolfServiceCommand
	{
		private string battleId;
		private BattleType battleType;
		private BattleDirector director;
		private BattleResultTO result;

		public static void CreateAndEnqueue(PVPWorldSetup setup, TileWorld world)
		{
			BattleDirector director = world.FindComponent<BattleDirector>();
			BattleResultTO result = setup.PopulateToBattleResult(world);
			result.battleId = setup.battleId;
			result.attackerWon = director != null && director.AttackerWon;
			result.destruction = director != null && director.DestructionAvaviable > 0 ? director.GetDestructionDonePercent() : 0;
			result.contestNodeId = setup.ContestNodeId;

			FinishBattleCommand cmd = new FinishBattleCommand { battleId = setup.battleId, battleType = setup.GetBattleType(), director = director, result = result };
			if (director != null)
			{
				director.SaveState = BattleSaveState.Saving;
			}
			cmd.Execute(resp => cmd.Saved(BattleSaveState.Saved), () => cmd.Saved(BattleSaveState.NotSaved));
			// A war battle moves the war on (points, the player's next base); the war's new state is
			// asked for after the result.
			if (!string.IsNullOrEmpty(result.contestNodeId))
			{
				GetContestsCommand.CreateAndEnqueue();
			}
		}

		private void Saved(BattleSaveState state)
		{
			if (director != null)
			{
				director.SaveState = state;
			}
			if (state == BattleSaveState.Saved && Session.HasProfile)
			{
				Session.Instance.Profile.Records.RecentAttacks.Add(result);
			}
		}

		protected override void Execute(WolfServiceReq req)
		{
			UserProfile profile = Session.Instance.Profile;
			if (director != null && director.UserOnAttack)
			{
				profile.Resources.Add(director.StolenResources);
				if (result.troopsExperienceEarned != null)
				{
					profile.Troops.AddExperience(result);
				}
			}
			req.finishBattle = new ReqFinishBattle { battleId = battleId, battleType = battleType, result = result };
		}
	}
}
