using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// Asks the server for the state of the player's contests, e.g. when a stage has run out on
    /// the client's clock. The answer moves each contest to the stage the server has it in.
    /// </summary>
    public class GetContestsCommand : WolfServiceCommand
    {
        public static void CreateAndEnqueue()
        {
            Session.Instance.Network.Enqueue(new GetContestsCommand());
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.getContests = new ReqGetContests();
            req.type = ReqRepType.GetContests;
        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            if (resp.getContests != null && Session.HasProfile)
            {
                Session.Instance.Profile.Contests.PopulateFromTOs(resp.getContests.contests);
            }
            base.HandleResponse(resp);
        }
    }
}
