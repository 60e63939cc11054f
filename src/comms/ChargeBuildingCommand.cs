/*
 * Adds one charge to a building. TryAndEnqueue checks the costs of the next chargeable charge
 * through Requirements.Act and queues the command only on success. Execute spends those costs,
 * picks the start time, and raises the charge count, capped at the template's charge slots. It
 * then sends the building id, new count and start time in unix milliseconds.
 */
using System;
using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;


namespace comms
{
	/**
	 * Attempts to charge a building, validates the action before enqueuing
	 * If validation fails, logs why
	 */
	public class ChargeBuildingCommand : WolfServiceCommand
	{
		private EntityBuildingCharges buildingCharges;

		/** Attempt to enqueue the charge command */
		public static void TryAndEnqueue(EntityBuildingCharges buildingCharges)
		{
			if (buildingCharges == null) {
				return;
			}
			BuildingCharge nextCharge = buildingCharges.GetNextChargable();
			if (nextCharge == null) {
				return;
			}
			Requirements.Act(
				nextCharge.costs.GetEnumerator(),
				delegate(RequirementActionResult result) {
						if (result.Success) {
							ChargeBuildingCommand cmd = new ChargeBuildingCommand() {
								buildingCharges = buildingCharges
							};
							Session.Instance.Network.Enqueue(cmd);
						}
						else {
							Logger.InfoCh("UI", "Failed requirements for ChargeBuildingCommand");
						}
					}
				);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();
			// The next charge is looked up again at execution time, because the queued command
			// keeps only the charges object.
			BuildingCharge nextCharge = buildingCharges.GetNextChargable();

			UserProfile profile = Session.Instance.Profile;

			foreach (Resource costResource in nextCharge.costs)
			{
				profile.Resources.Spend(costResource);
			}

			DateTime timeToUse;
			// When the next charge is the current one, the new charge starts when the current one
			// finishes: ChargedTime T with durationSeconds 600 gives T plus 600 seconds. Otherwise
			// it starts at server now.
			if (nextCharge == buildingCharges.GetCurrentCharge()) {
				timeToUse = buildingCharges.ChargedTime.AddSeconds(buildingCharges.GetCurrentCharge().durationSeconds);
			}
			else {
				timeToUse = ServerTime.Instance.GetCurrentTime();
			}
			// For example, with Charges 3 and three template charges, Min keeps the count at 3.
			var newCharge = Mathf.Min(buildingCharges.Charges+1, buildingCharges.TemplateAsBuilding.charges.Length);
			buildingCharges.SetCharges(newCharge, timeToUse, true);

			//Avoid closure over req
			req.chargeBuilding = new ReqChargeBuilding() {
				buildingId = buildingCharges.Entity.Id,
				newCharge = buildingCharges.Charges,
				startTime = DateUtils.DateTimeToUnixMSTimestamp(buildingCharges.ChargedTime),
			};
			
            Session.Instance.Context.InvalidateContext();
		}
	}
}
