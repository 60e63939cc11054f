using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
    /// <summary>
    /// Sends the player's offer timelines as they now stand, so the server keeps them with the
    /// player and the next sync brings them back.
    /// </summary>
    public class SaveTimelinesCommand : WolfServiceCommand
    {
        private TimelineStatusTO[] timelines;

        public static void CreateAndEnqueue(TimelineStatusTO[] timelines)
        {
            var command = new SaveTimelinesCommand();
            command.timelines = timelines;
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.saveTimelines = new ReqSaveTimelines
            {
                timelines = timelines
            };
            req.type = ReqRepType.SaveTimelines;
        }
    }
}
