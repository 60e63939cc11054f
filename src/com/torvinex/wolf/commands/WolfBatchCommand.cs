using System;
using System.Collections.Generic;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.wolf.config;
using valvivex;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// Sends a batch of requests to the game service in one call.
    /// </summary>
    public class WolfBatchCommand
    {
        public const string Service = "wolf";
        public const string Method = "batch";

        /// <summary>
        /// onResponse gets the batch's response, or null when the server could not handle the
        /// call. The responses are read with the game config's root, so config items they carry
        /// resolve their look-ups.
        /// </summary>
        public void Send(INetwork network, string ticket, List<WolfServiceReq> batch, Action<WolfServiceBatchResp> onResponse)
        {
            var header = new ServerClientMessageHeader
            {
                service = Service,
                method = Method,
                ticket = ticket
            };
            var request = new WolfServiceBatchReq { requests = batch.ToArray() };

            network.Call(header, request, response =>
            {
                if (response.header.status != ServerClientMessageHeader.Status.OK)
                {
                    Logger.WarnCh("comms", "Batch call failed: " + response.header.status);
                    onResponse(null);
                    return;
                }

                onResponse((WolfServiceBatchResp)ProtoInput.FromBytes(response.body, typeof(WolfServiceBatchResp), Config.Root));
            });
        }
    }
}
