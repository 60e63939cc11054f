/*
 * Sends building moves. CreateAndEnqueue appends the given moves to a fresh edit-village request
 * and queues it, and Execute attaches that prepared request unchanged.
 */
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using com.torvinex.wolf.model;

namespace comms 
{
	public class EditVillageCommand : WolfServiceCommand
	{
		private ReqEditVillage editVillageRequest;

		public static void CreateAndEnqueue(List<MoveBuildingTO> moveBuildings)
		{
			EditVillageCommand cmd = new EditVillageCommand { editVillageRequest = new ReqEditVillage() };
			ArrayUtils.AddToArray(ref cmd.editVillageRequest.moveBuildings, moveBuildings);
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.editVillage = editVillageRequest;
		}
	}
}
