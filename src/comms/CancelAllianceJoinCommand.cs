/*
 * Queues a request to cancel the player's pending alliance membership; Execute only attaches an
 * empty cancel-membership request.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;


namespace comms {
	
	public class CancelAllianceJoinCommand : WolfServiceCommand
	{
		public static void Enqueue() {
			Session.Instance.Network.Enqueue(new CancelAllianceJoinCommand());
		}


		protected override void Execute(WolfServiceReq req) {
			req.cancelMembership = new ReqCancelMembership();
		}
	}
}
