using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    /// <summary>
    /// Enters the player (or, for the alliance contests, the player's alliance) in a contest. Until
    /// the answer comes no second entry into a contest of the same kind is offered; the answer
    /// brings the contest's new stage, or a refusal that the player is told about.
    /// </summary>
    public class EnrollContestCommand : WolfServiceCommand
    {
        private ContestTemplate contest;

        public static void CreateAndEnqueue(ContestTemplate contest)
        {
            var command = new EnrollContestCommand();
            command.contest = contest;
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.enrollContest = new ReqEnrollContest
            {
                contestId = contest.id
            };
            req.type = ReqRepType.EnrollContest;

            if (Session.HasProfile)
            {
                Session.Instance.Profile.Contests.SetEnrolling(contest.type);
            }
        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            RespEnrollContest enroll = resp.enrollContest;
            if (Session.HasProfile)
            {
                UserContests contests = Session.Instance.Profile.Contests;
                if (enroll != null && enroll.status == RespEnrollContest.EnrollContestStatus.OkEnrollContestStatus)
                {
                    contests.UpdateState(enroll.contest, ContestStateUpdatePeriod.AtSync);
                }
                else
                {
                    var status = enroll == null ? RespEnrollContest.EnrollContestStatus.UnknownEnrollContestStatus : enroll.status;
                    // Each refusal has its own text; the keys end with the status.
                    var data = new BasicDialog.DialogData("title-headline-2");
                    data.Title = Lang.Tran("enrollcontest-fail-title-" + status, "Could not enter");
                    data.Headline = Lang.Tran("enrollcontest-fail-headline-" + status, "Sorry!");
                    data.Body = Lang.Tran("enrollcontest-fail-" + status, "You cannot enter this contest now.");
                    BasicDialog.Show(data);
                }
                contests.SetEnrolling(ContestType.ContestTypeUnknown);
            }
            base.HandleResponse(resp);
        }

        internal override void HandleOffline()
        {
            if (Session.HasProfile)
            {
                Session.Instance.Profile.Contests.SetEnrolling(ContestType.ContestTypeUnknown);
            }
            base.HandleOffline();
        }
    }
}
