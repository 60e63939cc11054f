using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
    /// <summary>
    /// Sends the kinds of notification the player has turned off, so the server stops pushing
    /// them.
    /// </summary>
    public class SetSnsPreferenceCommand : WolfServiceCommand
    {
        private SnsPreferenceTO preference;

        public static void CreateAndEnqueue(SnsPreferenceTO preference)
        {
            var command = new SetSnsPreferenceCommand();
            command.preference = preference;
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.setSnsPreference = new ReqSetSnsPreference
            {
                preference = preference
            };
            req.type = ReqRepType.SetSnsPreference;
        }
    }
}
