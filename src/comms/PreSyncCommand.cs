using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// Asks for the player's faction before the sync. The type is set explicitly: WolfNetwork
    /// recognises a failed batch of one PreSync as a player the server does not have yet.
    /// </summary>
    public class PreSyncCommand : WolfServiceCommand
    {
        protected override void Execute(WolfServiceReq req)
        {
            req.preSync = new ReqPreSync();
            req.type = ReqRepType.PreSync;
        }
    }
}
