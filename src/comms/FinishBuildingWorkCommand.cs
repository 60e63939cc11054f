using System.Collections;
using com.torvinex.wolf.commands;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// Finishes a building whose work time is over: it becomes its target level, or leaves the
	/// world when it was being removed.
	/// </summary>
	public class FinishBuildingWorkCommand : BaseFinishBuildingCommand
	{
		public FinishBuildingWorkCommand(EntityBuilding building)
		{
			this.building = building;
		}

		/// <summary>
		/// Queues the command when the building has work whose time is over; false otherwise.
		/// </summary>
		public override bool Enqueue()
		{
			if (!building.CanFinishWork())
			{
				return false;
			}
			Session.Instance.Network.Enqueue(this);
			return true;
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			req.finishBuildingWork = new ReqFinishBuildingWork()
			{
				buildingId = building.Entity.Id,
				finishTime = ServerTime.Instance.GetCurrentTime().DateTimeToUnixMSTimestamp(),
			};

			building.FinishWork();
			Session.Instance.Context.InvalidateContext();
		}

		/// <summary>
		/// Waits for the queue to apply the finish (the building's work has ended), then shows the
		/// building at its new level. A building that was removed shows nothing.
		/// </summary>
		public static Coroutine StartPostFinishUpgradeSequence(EntityBuilding building)
		{
			return Session.Instance.StartCoroutine(PostFinishUpgradeSequence(building));
		}

		private static IEnumerator PostFinishUpgradeSequence(EntityBuilding building)
		{
			while (building.WorkInProgress)
			{
				yield return null;
			}
			TileEntity finished = building.ReplacedBy ?? building.Entity;
			if (finished != null && !finished.IsRemoved && finished.Building != null)
			{
				UpgradedBuildingDialog.ShowForBuilding(finished.Building);
			}
		}
	}
}
