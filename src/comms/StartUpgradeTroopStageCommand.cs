using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Puts a troop into a workshop slot to work towards its next level, paying that level's
	/// costs. The stage takes the next level's troopStage time from now; callers check the next
	/// level's requirements first.
	/// </summary>
	public class StartUpgradeTroopStageCommand : WolfServiceCommand
	{
		private TroopTemplate currentLevel;
		private int slotIndex;

		public static void CreateAndEnqueue(TroopTemplate currentLevel, int slotIndex)
		{
			var command = new StartUpgradeTroopStageCommand();
			command.currentLevel = currentLevel;
			command.slotIndex = slotIndex;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			UserProfile profile = Session.Instance.Profile;
			TroopTemplate targetLevel = TroopUtils.GetNextLevel(currentLevel);
			DateTime startTime = ServerTime.Instance.GetCurrentTime();

			profile.Resources.Spend(targetLevel.costs);
			profile.Troops.ApplyStartUpgradeTroopStage(slotIndex, currentLevel, targetLevel, startTime);

			req.startUpgradeTroopStage = new ReqStartUpgradeTroopStage()
			{
				troopId = currentLevel.id,
				targetTroopId = targetLevel.id,
				slotIndex = slotIndex,
				startTime = startTime.DateTimeToUnixMSTimestamp(),
			};
		}
	}
}
