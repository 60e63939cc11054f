/*
 * Carries request/response calls and server push messages over one TCP connection. Connect, Call,
 * Disconnect, Pause and Resume change state directly; the connect continuation and a reader thread
 * per connection only enqueue closures through Post, under the queue's lock, and Pump runs them.
 * Each closure carries the connection number it was made under. CloseConnection bumps that number,
 * so anything arriving from an older connection is dropped. Replies find their callback by the
 * token that Call writes into the header; messages with no matching token go to
 * OnPushMessageReceived.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using valvivex;
using com.torvinex.network.proto;

namespace com.torvinex.network
{
    /// <summary>
    /// INetwork over one TCP connection, with messages framed by MessageFrame. Socket work happens
    /// on worker threads; everything they learn is posted to the main thread, where the dispatcher
    /// component runs it each frame. Each connection has a number, so news from a connection that
    /// has since been closed is dropped.
    /// </summary>
    public class SANetwork : INetwork
    {
        private readonly NetworkConfig config;
        /// <summary>
        /// Closures posted by worker threads, always touched under lock(posted).
        /// </summary>
        private readonly Queue<Action> posted = new Queue<Action>();
        /// <summary>
        /// Set on every Post so FlushCallsBlocking can wake as soon as there is work.
        /// </summary>
        private readonly AutoResetEvent postedSignal = new AutoResetEvent(false);
        /// <summary>
        /// Token id to callback for calls still waiting; CloseConnection empties it, so callbacks
        /// of a closed connection are never run.
        /// </summary>
        private readonly Dictionary<string, Action<NetworkResponse>> openCalls = new Dictionary<string, Action<NetworkResponse>>();
        private readonly SANetworkDispatcher dispatcher;

        private TcpClient client;
        private NetworkStream stream;
        /// <summary>
        /// Bumped by each CloseConnection; a closure whose number differs belongs to an older
        /// connection.
        /// </summary>
        private int connection;
        /// <summary>
        /// Never reset, so token ids stay distinct across reconnects.
        /// </summary>
        private int nextToken;
        private bool paused;
        private bool connectedBeforePause;

        public static INetwork Create(NetworkConfig config)
        {
            return new SANetwork(config);
        }

        private SANetwork(NetworkConfig config)
        {
            this.config = config;
            // The dispatcher lives on its own object that survives scene loads, so posted work
            // keeps being run.
            var go = new UnityEngine.GameObject("SANetwork");
            UnityEngine.Object.DontDestroyOnLoad(go);
            dispatcher = go.AddComponent<SANetworkDispatcher>();
            dispatcher.Network = this;
        }

        public NetworkListener NetworkListener { get; set; }

        public event Action<NetworkResponse> OnPushMessageReceived;

        public ConnectionInfo ConnectionInfo
        {
            // True only once a connect has succeeded; a pending attempt still reads as not
            // connected.
            get { return new ConnectionInfo { host = config.host, port = config.port, connected = stream != null }; }
        }

        public void Connect()
        {
            // The bump in CloseConnection comes first, so the number read next belongs to this
            // attempt alone.
            CloseConnection();
            int number = connection;
            var tcp = new TcpClient();
            client = tcp;
            Task connecting = tcp.ConnectAsync(config.host, config.port);
            // Whichever ends first: after connectTimeoutMs with no answer, the connect task has
            // not run to completion and the attempt counts as failed.
            Task.WhenAny(connecting, Task.Delay(config.connectTimeoutMs)).ContinueWith(done =>
            {
                bool connected = connecting.Status == TaskStatus.RanToCompletion;
                Post(() => OnConnectFinished(number, tcp, connected));
            });
        }

        private void OnConnectFinished(int number, TcpClient tcp, bool connected)
        {
            // The attempt was replaced or closed meanwhile, so its socket is closed and nothing is
            // reported.
            if (number != connection)
            {
                tcp.Close();
                return;
            }

            if (!connected)
            {
                UnityEngine.Debug.Log("SANetwork could not connect to " + config.host + ":" + config.port);
                CloseConnection();
                if (NetworkListener != null)
                {
                    NetworkListener.OnNetworkDisconnected();
                }
                return;
            }

            stream = tcp.GetStream();
            // The reader keeps its own stream, so a later change of the field does not switch it
            // to another connection.
            NetworkStream readFrom = stream;
            var reader = new Thread(() => ReadLoop(number, readFrom));
            // A background thread does not keep the process alive.
            reader.IsBackground = true;
            reader.Name = "SANetwork reader";
            reader.Start();

            if (NetworkListener != null)
            {
                NetworkListener.OnNetworkConnected();
            }
        }

        private void ReadLoop(int number, NetworkStream from)
        {
            try
            {
                NetworkResponse message;
                // Null means the server closed the stream cleanly between messages.
                while ((message = MessageFrame.Read(from)) != null)
                {
                    // A fresh local each pass, so every posted closure holds its own message.
                    NetworkResponse received = message;
                    Post(() => Deliver(number, received));
                }
            }
            catch (Exception)
            {
                // A closed or broken stream ends the loop like the server closing it.
            }

            // Posted however the loop ended; after a close asked for by this class, the number is
            // stale and the report is dropped.
            Post(() => OnConnectionLost(number));
        }

        private void Deliver(int number, NetworkResponse message)
        {
            if (number != connection)
            {
                return;
            }

            Action<NetworkResponse> onResponse;
            // Removed before the callback runs, so each callback runs at most once.
            if (openCalls.TryGetValue(message.header.tokenid, out onResponse))
            {
                openCalls.Remove(message.header.tokenid);
                onResponse(message);
            }
            else if (OnPushMessageReceived != null)
            {
                OnPushMessageReceived(message);
            }
        }

        /// <summary>
        /// Only a loss that the owner did not ask for reaches the listener; Disconnect, Pause and
        /// Dispose change the connection number first.
        /// </summary>
        private void OnConnectionLost(int number)
        {
            if (number != connection)
            {
                return;
            }

            CloseConnection();
            if (NetworkListener != null)
            {
                NetworkListener.OnNetworkDisconnected();
            }
        }

        public void Disconnect()
        {
            CloseConnection();
        }

        private void CloseConnection()
        {
            // Bumped first, so everything already queued for the old connection is dropped.
            connection++;
            openCalls.Clear();
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }

        public void Call(ServerClientMessageHeader header, ProtoItem body, Action<NetworkResponse> onResponse)
        {
            int number = connection;
            if (stream == null)
            {
                // Nothing to send on: the call is lost as on a dropped connection.
                Post(() => OnConnectionLost(number));
                return;
            }

            // Tokens count up from 1: the third call ever made gets "3".
            header.tokenid = (++nextToken).ToString();
            openCalls[header.tokenid] = onResponse;
            try
            {
                MessageFrame.Write(stream, header, body.ToBytes(256));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("SANetwork send failed: " + e.Message);
                // The callback stays registered until the posted loss runs CloseConnection, which
                // drops it.
                Post(() => OnConnectionLost(number));
            }
        }

        /// <summary>
        /// Blocks the caller, running posted work itself, until no call is waiting or the time is
        /// up; callbacks therefore run inside this method. With seconds 2 and a reply after 0.5 s,
        /// Post sets the signal, WaitOne returns, Pump delivers the reply, openCalls is empty and
        /// the method returns.
        /// </summary>
        public void FlushCallsBlocking(float seconds)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(seconds);
            Pump();
            while (openCalls.Count > 0)
            {
                TimeSpan left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    break;
                }
                // Returns early when something is posted; the AutoResetEvent then resets itself
                // for the next wait.
                postedSignal.WaitOne(left);
                Pump();
            }
        }

        /// <summary>
        /// Closes the connection while the app is paused; Resume opens it again if it was open.
        /// </summary>
        public void Pause()
        {
            if (paused)
            {
                return;
            }
            paused = true;
            // client is set as soon as Connect starts, so an attempt still pending also counts and
            // is retried on Resume.
            connectedBeforePause = client != null;
            // The connection number changes here, so the reader's loss report is dropped and the
            // listener hears no disconnect.
            CloseConnection();
        }

        public void Resume()
        {
            if (!paused)
            {
                return;
            }
            paused = false;
            if (connectedBeforePause)
            {
                Connect();
            }
        }

        public void Dispose()
        {
            CloseConnection();
            dispatcher.Network = null;
            UnityEngine.Object.Destroy(dispatcher.gameObject);
        }

        private void Post(Action action)
        {
            lock (posted)
            {
                posted.Enqueue(action);
            }
            // Set outside the lock; a signal with an empty queue only makes FlushCallsBlocking
            // pump once for nothing.
            postedSignal.Set();
        }

        /// <summary>
        /// Runs what the worker threads posted, on the main thread, one at a time, so an exception
        /// leaves the rest for the next frame.
        /// </summary>
        internal void Pump()
        {
            while (true)
            {
                Action action;
                lock (posted)
                {
                    if (posted.Count == 0)
                    {
                        return;
                    }
                    action = posted.Dequeue();
                }
                // Runs outside the lock, so worker threads can keep posting while it runs.
                action();
            }
        }

        public override string ToString()
        {
            return "SANetwork " + config.host + ":" + config.port;
        }
    }
}
