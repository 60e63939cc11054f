using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.comms
{
    /// <summary>
    /// Gives the player a name. The profile takes it when the request is built, and a name the
    /// player chose uses up one of the profile's name changes; a default name, one the game gave,
    /// uses up none.
    /// </summary>
    public class NamePlayerCommand : WolfServiceCommand
    {
        private string name;
        private bool isDefault;

        public static void CreateAndEnqueue(string name, bool isDefault)
        {
            var command = new NamePlayerCommand();
            command.name = name;
            command.isDefault = isDefault;
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.namePlayer = new ReqNamePlayer
            {
                name = name,
                isDefault = isDefault
            };
            req.type = ReqRepType.NamePlayer;

            UserProfile profile = Session.Instance.Profile;
            profile.Name = name;
            if (!isDefault && profile.profileExtraTo.nameChangesAvailable > 0)
            {
                profile.profileExtraTo.nameChangesAvailable--;
            }
        }
    }
}
