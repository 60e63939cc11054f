using System;
using valvivex;

namespace com.torvinex.network
{
    /// <summary>
    /// One message from the server: its header and its encoded body.
    /// </summary>
    public class NetworkResponse
    {
        public proto.ServerClientMessageHeader header;

        public byte[] body;

        public NetworkResponse(proto.ServerClientMessageHeader header, byte[] body)
        {
            this.header = header;
            this.body = body;
        }

        /// <summary>
        /// Decodes the body as a message of the given type, with the given root for its config
        /// look-ups.
        /// </summary>
        public T ReadBody<T>(ValvivexRoot root) where T : ProtoItem
        {
            return (T)ProtoInput.FromBytes(body ?? new byte[0], typeof(T), root);
        }
    }
}
