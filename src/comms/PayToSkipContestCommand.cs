using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    /// <summary>
    /// Pays premium to end the wait of a contest's stage at once (e.g. the cooldown after a
    /// personal tournament). The price follows the time left; it is spent when the request is
    /// built, and the answer brings the contest's next stage.
    /// </summary>
    public class PayToSkipContestCommand : WolfServiceCommand
    {
        private ContestTemplate contest;
        private int cost;

        /// <summary>
        /// Asks the player to pay the price of the time left (buying premium when short of it) and
        /// queues the skip once paid; a stage with no time left is not skipped.
        /// </summary>
        public static void TryAndEnqueue(ContestTemplate contest)
        {
            if (contest == null || !Session.HasProfile)
            {
                return;
            }
            ContestStageBase stage = Session.Instance.Profile.Contests.Get(contest.type);
            if (stage == null || stage.GetTimeToExpire().TotalSeconds <= 0)
            {
                return;
            }
            var command = new PayToSkipContestCommand();
            command.contest = contest;
            command.cost = TimeCost.GetCostForTime(stage.GetTimeToExpire());
            if (command.cost <= 0)
            {
                Session.Instance.Network.Enqueue(command);
                return;
            }
            Requirements.Act(ConfigUtils.CreateResource(ResourceType.Premium, command.cost), result =>
            {
                if (result.Success)
                {
                    Session.Instance.Network.Enqueue(command);
                }
            });
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.payToSkipContest = new ReqPayToSkipContest
            {
                contestId = contest.id,
                cost = cost
            };
            req.type = ReqRepType.PayToSkipContest;

            if (cost > 0)
            {
                Session.Instance.Profile.Resources.Spend(ResourceType.Premium, cost);
            }
        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            RespPayToSkipContest skip = resp.payToSkipContest;
            if (skip != null && skip.status == RespPayToSkipContest.PayToSkipContestStatus.OkPayToSkipContestStatus && Session.HasProfile)
            {
                Session.Instance.Profile.Contests.UpdateState(skip.contest, ContestStateUpdatePeriod.AtSync);
            }
            base.HandleResponse(resp);
        }
    }
}
