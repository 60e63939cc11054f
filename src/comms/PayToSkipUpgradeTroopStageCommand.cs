using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// Ends a troop's workshop stage early for the premium price of the time left.
	/// </summary>
	public class PayToSkipUpgradeTroopStageCommand : WolfServiceCommand
	{
		private TroopLevelTO troopLevel;
		private int premiumCost;
		private DateTime finishTime;

		/// <summary>
		/// Prices the time left now; a player who cannot pay is told so and nothing happens.
		/// Otherwise the stage is paid for and finished, and the upgraded troop is shown.
		/// </summary>
		public static Coroutine StartSequence(TroopLevelTO troopLevel)
		{
			var command = new PayToSkipUpgradeTroopStageCommand();
			command.troopLevel = troopLevel;
			command.finishTime = ServerTime.Instance.GetCurrentTime();
			command.premiumCost = TimeCost.GetCostForTime(TroopUtils.GetUpgradingFinishTime(troopLevel) - command.finishTime);

			if (!Session.Instance.Profile.Resources.CanAfford(ResourceType.Premium, command.premiumCost))
			{
				BasicDialog.Show(Lang.Tran("not-enough-premium-to-skip-armoury", "Not enough cyber coins"));
				return null;
			}
			return Session.Instance.StartCoroutine(FinishUpgradeTroopStageCommand.ShowWhenApplied(command, TroopUtils.GetTargetTemplate(troopLevel)));
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			req.payToSkipUpgradeTroopStage = new ReqPayToSkipUpgradeTroopStage()
			{
				troopId = troopLevel.troopId,
				premiumCost = premiumCost,
				finishTime = finishTime.DateTimeToUnixMSTimestamp(),
			};

			UserProfile profile = Session.Instance.Profile;
			profile.Resources.Spend(ResourceType.Premium, premiumCost);
			profile.Troops.ApplyFinishUpgradeTroopStage(troopLevel);
		}
	}
}
