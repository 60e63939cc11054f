using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// Puts a bought building down in the home base with its centre at the given point, paying its
	/// costs; its construction runs from now for its upgrade seconds. Callers act on the
	/// requirements first and find the free spot.
	/// </summary>
	public class PlaceBuildingCommand : WolfServiceCommand
	{
		private TileWorld world;
		private BuildingTemplate template;
		private Vector3 center;

		public static void CreateAndEnqueue(TileWorld world, BuildingTemplate template, Vector3 center)
		{
			var command = new PlaceBuildingCommand();
			command.world = world;
			command.template = template;
			command.center = center;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			DateTime startTime = ServerTime.Instance.GetCurrentTime();
			Session.Instance.Profile.Resources.Spend(template.costs);
			TileEntity entity = world.Factory.Add(template, world.DefensiveOwner, world.Factory.GenerateId(), center.x, center.y);
			entity.Building.StartWork(template, startTime);

			req.placeBuilding = new ReqPlaceBuilding()
			{
				buildingId = entity.Id,
				buildingTemplateId = template.id,
				x = Mathf.RoundToInt(center.x),
				y = Mathf.RoundToInt(center.y),
				startTime = startTime.DateTimeToUnixMSTimestamp(),
			};

			Session.Instance.Context.InvalidateContext();
		}
	}
}
