using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// Takes a troop whose workshop stage is over out of its slot at its next level.
	/// </summary>
	public class FinishUpgradeTroopStageCommand : WolfServiceCommand
	{
		private TroopLevelTO troopLevel;
		private long finishTime;

		/// <summary>
		/// Finishes the stage and, once the troop has its new level, shows the upgraded troop.
		/// </summary>
		public static Coroutine StartSequence(TroopLevelTO troopLevel, long finishTime)
		{
			var command = new FinishUpgradeTroopStageCommand();
			command.troopLevel = troopLevel;
			command.finishTime = finishTime;
			return Session.Instance.StartCoroutine(ShowWhenApplied(command, TroopUtils.GetTargetTemplate(troopLevel)));
		}

		/// <summary>
		/// Enqueues the command, waits for the queue to build its request (which applies it) and
		/// then shows the troop at its new level.
		/// </summary>
		internal static IEnumerator ShowWhenApplied(WolfServiceCommand command, TroopTemplate upgradedTroop)
		{
			Session.Instance.Network.Enqueue(command);
			while (command.Request == null)
			{
				yield return null;
			}
			if (upgradedTroop != null)
			{
				UpgradedTroopDialog.ShowForTroop(upgradedTroop);
			}
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			req.finishUpgradeTroopStage = new ReqFinishUpgradeTroopStage()
			{
				troopId = troopLevel.troopId,
				finishTime = finishTime,
			};

			Session.Instance.Profile.Troops.ApplyFinishUpgradeTroopStage(troopLevel);
		}
	}
}
