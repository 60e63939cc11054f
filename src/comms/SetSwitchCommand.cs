using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// Tells the server that a player switch was turned on or off (PlayerInfo.SwitchSent), so it
    /// comes back with the profile at the next sync.
    /// </summary>
    public class SetSwitchCommand : WolfServiceCommand
    {
        private string switchId;
        private bool value;

        public static void CreateAndEnqueue(string switchId, bool value)
        {
            var command = new SetSwitchCommand();
            command.switchId = switchId;
            command.value = value;
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.setSwitch = new ReqSetSwitch
            {
                switchId = switchId,
                value = value
            };
            req.type = ReqRepType.SetSwitch;
        }
    }
}
