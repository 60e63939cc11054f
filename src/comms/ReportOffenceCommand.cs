using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// Reports a player, for a name or a message, or an alliance, for its name. Nobody waits on the
    /// answer: the report goes with the next batch.
    /// </summary>
    public class ReportOffenceCommand : WolfServiceCommand
    {
        private string targetId;
        private ReportReason reason;
        private string notificationId;

        /// <summary>
        /// The notification is the message reported, when the report is about one.
        /// </summary>
        public static void ReportPlayer(string clide, ReportReason reason, NotificationTO notification)
        {
            Enqueue(clide, reason, notification);
        }

        public static void ReportAllianceName(string allianceId)
        {
            Enqueue(allianceId, ReportReason.OffensiveAllianceName, null);
        }

        private static void Enqueue(string targetId, ReportReason reason, NotificationTO notification)
        {
            var command = new ReportOffenceCommand();
            command.targetId = targetId;
            command.reason = reason;
            command.notificationId = notification == null ? string.Empty : notification.id;
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.reportOffence = new ReqReportOffence
            {
                targetId = targetId,
                reason = reason,
                notificationId = notificationId
            };
            req.type = ReqRepType.ReportOffence;
        }
    }
}
