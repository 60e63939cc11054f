/*
 * Queues a request that moves a home-base building to another variant. Execute fills the request
 * from the stored building and variant, and it sets the entity's variant locally at once.
 */
using com.torvinex.wolf.commands;

namespace comms
{
	/// <summary>
	/// A building of the home base takes another of its template's variants.
	/// </summary>
	public class SetBuildingVariantCommand : WolfServiceCommand
	{
		private EntityBuilding building;
		private string variant;

		public static void CreateAndEnqueue(EntityBuilding building, string variant)
		{
			var command = new SetBuildingVariantCommand();
			command.building = building;
			command.variant = variant;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.setBuildingVariant = new ReqSetBuildingVariant()
			{
				buildingId = building.Entity.Id,
				variant = variant,
			};

			building.Entity.VariantName = variant;
			Session.Instance.Context.InvalidateContext();
		}
	}
}
