using System;
using System.Linq;
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.commands;

namespace com.torvinex.network
{
    /// <summary>
    /// Signs the device in through the user service and keeps the ticket that later calls carry.
    /// </summary>
    public class Authenticator
    {
        public Authenticator()
        {
            Settings = AuthSettings.Load();
        }

        public AuthSettings Settings { get; private set; }

        /// <summary>
        /// Null until a sign-in succeeds, and again while a new one is under way.
        /// </summary>
        public string AuthTicket { get; private set; }

        /// <summary>
        /// Sends the saved account (none on the first sign-in) and the chosen login method. On OK
        /// the ticket is kept and the account the server answered with is saved. onDone hears the
        /// outcome; a response that could not be read counts as UNKNOWN.
        /// </summary>
        public void DoAuth(INetwork network, Action<AuthResponseStatus> onDone)
        {
            AuthTicket = null;
            var command = new AuthCommand(new ReqAuth
            {
                cinta = Settings.Cinta,
                loginBy = DeviceSettings.AuthLoginBy,
                googlePlayId = WolfSocial.GetGooglePlayId(),
                gameCenterId = WolfSocial.GetGameCenterId(),
                facebookId = WolfSocial.GetFacebookId()
            });

            command.Send(network, null, response =>
            {
                var auth = response as RespAuth;
                if (auth == null || auth.status != RespStatus.OK)
                {
                    onDone(auth == null ? AuthResponseStatus.UNKNOWN : auth.authStatus);
                    return;
                }

                if (auth.authStatus == AuthResponseStatus.OK)
                {
                    AuthTicket = auth.ticket;
                    Settings.Cinta = auth.cinta;
                    Settings.Clide = auth.clide;
                    Settings.Username = auth.username;
                    Settings.Conflicts = auth.conflicts.ToList();
                    Settings.Save();
                }

                onDone(auth.authStatus);
            });
        }
    }
}
