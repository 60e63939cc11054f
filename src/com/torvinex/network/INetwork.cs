using System;
using valvivex;

namespace com.torvinex.network
{
    /// <summary>
    /// A connection to the game's server that carries calls and their responses. Every callback and
    /// event runs on the main thread.
    /// </summary>
    public interface INetwork : IDisposable
    {
        NetworkListener NetworkListener { get; set; }

        /// <summary>
        /// Messages from the server that answer no call.
        /// </summary>
        event Action<NetworkResponse> OnPushMessageReceived;

        ConnectionInfo ConnectionInfo { get; }

        /// <summary>
        /// Starts connecting; the listener hears the outcome.
        /// </summary>
        void Connect();

        void Disconnect();

        /// <summary>
        /// Sends body under the header; onResponse gets the server's answer. A call that is still
        /// open when the connection is lost gets no answer.
        /// </summary>
        void Call(proto.ServerClientMessageHeader header, ProtoItem body, Action<NetworkResponse> onResponse);

        /// <summary>
        /// Blocks until every open call has been answered, or the time is up.
        /// </summary>
        void FlushCallsBlocking(float seconds);

        void Pause();

        void Resume();
    }
}
