using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Starts work on a building of the home base: the upgrade to its next level, paying that
	/// level's costs, or, with no target, the removal of an obstacle, paying the obstacle's own
	/// costs. The work runs from now for the target's (or the obstacle's) upgrade seconds; callers
	/// act on the requirements first.
	/// </summary>
	public class StartUpgradeBuildingCommand : WolfServiceCommand
	{
		private EntityBuilding building;
		private BuildingTemplate target;

		public static void CreateAndEnqueue(EntityBuilding building, BuildingTemplate target)
		{
			var command = new StartUpgradeBuildingCommand();
			command.building = building;
			command.target = target;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			DateTime startTime = ServerTime.Instance.GetCurrentTime();
			BuildingTemplate paid = target ?? building.TemplateAsBuilding;
			Session.Instance.Profile.Resources.Spend(paid.costs);
			building.StartWork(target, startTime);

			req.startUpgradeBuilding = new ReqStartUpgradeBuilding()
			{
				buildingId = building.Entity.Id,
				targetBuildingId = target != null ? target.id : string.Empty,
				startTime = startTime.DateTimeToUnixMSTimestamp(),
			};

			Session.Instance.Context.InvalidateContext();
		}
	}
}
