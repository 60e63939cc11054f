using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Levels a troop up on the spot with the experience it has, paying the next level's costs.
	/// Callers check the next level's requirements first; the command only applies the upgrade,
	/// when the request is built.
	/// </summary>
	public class UpgradeTroopInstantCommand : WolfServiceCommand
	{
		private TroopLevelTO troopLevel;
		private string battleId;

		public static void CreateAndEnqueue(TroopLevelTO troopLevel)
		{
			CreateAndEnqueue(troopLevel, null);
		}

		/// <summary>
		/// From the post-battle screen, the battle that earned the experience goes with the
		/// request.
		/// </summary>
		public static void CreateAndEnqueue(TroopLevelTO troopLevel, BattleResultTO battleResult)
		{
			var command = new UpgradeTroopInstantCommand();
			command.troopLevel = troopLevel;
			command.battleId = battleResult != null ? battleResult.battleId : null;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			TroopTemplate nextLevel = TroopUtils.GetNextLevel(TroopUtils.GetTemplate(troopLevel));
			req.upgradeTroopInstant = new ReqUpgradeTroopInstant()
			{
				troopId = troopLevel.troopId,
				targetTroopId = nextLevel != null ? nextLevel.id : null,
				battleId = battleId,
			};

			Session.Instance.Profile.Troops.ApplyUpgradeTroop(troopLevel);
		}
	}
}
