using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// Asks for the player's whole state at login. It changes nothing locally; SyncLoadingTask
    /// reads the response.
    /// </summary>
    public class SyncCommand : WolfServiceCommand
    {
        /// <summary>
        /// When not 0, the server puts the player in this tutorial group.
        /// </summary>
        public int overrideTutorialGroup;

        protected override void Execute(WolfServiceReq req)
        {
            req.sync = new ReqSync { overrideTutorialGroup = overrideTutorialGroup };
            req.type = ReqRepType.Sync;
        }
    }
}
