/*
 * Queues a reply to a membership request for the player given by clide. Approve sends an
 * acceptance and Decline sends a refusal with a message. Both build the same command, and Execute
 * copies the three fields into the request.
 */
using com.torvinex.wolf.commands;

namespace comms
{
    public class ApproveMembershipCommand : WolfServiceCommand
    {
        private bool approved;
        private string clide;
        private string message;

        public static void Approve(string clide)
        {
            var command = new ApproveMembershipCommand();
            command.clide = clide;
            command.approved = true;
            Session.Instance.Network.Enqueue(command);
        }

        public static void Decline(string clide, string message)
        {
            var command = new ApproveMembershipCommand();
            command.clide = clide;
            command.approved = false;
            command.message = message;
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            // An approval never sets message, so comment is sent as null.
            req.approveMembership = new ReqApproveMembership
            {
                clide = clide,
                approved = approved,
                comment = message
            };
        }
    }
}
