using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Finishes a building's work early for the premium price of the time left, priced when the
	/// command is made; callers act on that cost first.
	/// </summary>
	public class PayToSkipBuildingWorkCommand : BaseFinishBuildingCommand
	{
		private int premiumCost;

		public PayToSkipBuildingWorkCommand(EntityBuilding building)
		{
			this.building = building;
			premiumCost = building.GetSkipWorkCost();
		}

		/// <summary>
		/// Queues the command when the building has work to finish; false otherwise.
		/// </summary>
		public override bool Enqueue()
		{
			if (!building.WorkInProgress)
			{
				return false;
			}
			Session.Instance.Network.Enqueue(this);
			return true;
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			req.payToSkipBuildingWork = new ReqPayToSkipBuildingWork()
			{
				buildingId = building.Entity.Id,
				premiumCost = premiumCost,
				finishTime = ServerTime.Instance.GetCurrentTime().DateTimeToUnixMSTimestamp(),
			};

			Session.Instance.Profile.Resources.Spend(ResourceType.Premium, premiumCost);
			building.FinishWork();
			Session.Instance.Context.InvalidateContext();
		}
	}
}
