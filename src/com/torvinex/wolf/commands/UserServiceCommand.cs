using System;
using com.torvinex.network;
using com.torvinex.network.proto;
using valvivex;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// A call to the user service (accounts and sign-in), sent at once rather than queued.
    /// </summary>
    public abstract class UserServiceCommand
    {
        public const string Service = "user";

        /// <summary>
        /// The method of the user service this command calls.
        /// </summary>
        protected abstract string Method { get; }

        protected abstract ProtoItem CreateRequest();

        /// <summary>
        /// The type the response body is read as.
        /// </summary>
        protected abstract Type ResponseType { get; }

        /// <summary>
        /// onResponse gets the response, or null when the server could not handle the call.
        /// </summary>
        public void Send(INetwork network, string ticket, Action<BaseResp> onResponse)
        {
            var header = new ServerClientMessageHeader
            {
                service = Service,
                method = Method,
                ticket = ticket
            };

            network.Call(header, CreateRequest(), response =>
            {
                if (response.header.status != ServerClientMessageHeader.Status.OK)
                {
                    Logger.WarnCh("comms", "User service " + Method + " failed: " + response.header.status);
                    onResponse(null);
                    return;
                }

                onResponse((BaseResp)ProtoInput.FromBytes(response.body, ResponseType, null));
            });
        }
    }
}
