// Stand-in for the game's server (outside code): accepts clients on loopback and answers their calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.commands;
using valvivex;

namespace GameServerStandIn
{
    /// <summary>
    /// Listens on 127.0.0.1 and serves each client on a thread of its own: the user service signs
    /// in, the wolf service answers batches. Its errors come from its state: a ticket it does not
    /// know gives error 1033, a ticket replaced by a later sign-in gives PLAYING_ON_ANOTHER_DEVICE,
    /// and ReloadRequired gives RELOAD.
    /// </summary>
    public class GameServer : IDisposable
    {
        public const int ErrorUnknownTicket = 1033;

        private readonly object state = new object();
        private readonly Dictionary<string, ServerAccount> accountsByCinta = new Dictionary<string, ServerAccount>();
        private readonly Dictionary<string, ServerAccount> accountsByTicket = new Dictionary<string, ServerAccount>();
        private readonly Dictionary<string, ServerAccount> accountsBySocialId = new Dictionary<string, ServerAccount>();
        private readonly List<WolfServiceReq> handled = new List<WolfServiceReq>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly WolfService wolf = new WolfService();
        private readonly List<NotificationTO> missedNotifications = new List<NotificationTO>();
        private TcpListener listener;
        private Thread acceptThread;
        private int nextId;

        /// <summary>
        /// Every batch answered from now on asks the client to reload.
        /// </summary>
        public bool ReloadRequired { get; set; }

        public int Port { get; private set; }

        /// <summary>
        /// Notifications for the account that signs in next from a client: its sync then hands
        /// them over as missed while away.
        /// </summary>
        public List<NotificationTO> MissedNotifications
        {
            get { return missedNotifications; }
        }

        /// <summary>
        /// The news feed config that each sync hands over; none (the default) when null.
        /// </summary>
        public com.torvinex.wolf.newsconfig.NewsConfig News
        {
            get { return wolf.News; }
            set { wolf.News = value; }
        }

        /// <summary>
        /// How long each contest stage lasts; 0 (the default) for stages with no end.
        /// </summary>
        public long ContestStageSeconds
        {
            get { return wolf.ContestStageSeconds; }
            set { wolf.ContestStageSeconds = value; }
        }

        /// <summary>
        /// Starts listening; port 0 takes any free port, which Port then tells.
        /// </summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
            acceptThread.Start();
            Log("listening on 127.0.0.1:" + Port);
        }

        /// <summary>
        /// The requests answered so far, in order.
        /// </summary>
        public List<WolfServiceReq> Handled()
        {
            lock (state)
            {
                return new List<WolfServiceReq>(handled);
            }
        }

        /// <summary>
        /// Answers a request of another player, one who plays without a client here, as the
        /// server answers that player's client; the account and its player are made on first use.
        /// </summary>
        public WolfServiceResp HandleFor(string clide, WolfServiceReq req)
        {
            lock (state)
            {
                ServerAccount account = accountsByCinta.Values.FirstOrDefault(a => a.Clide == clide);
                if (account == null)
                {
                    account = new ServerAccount { Cinta = "cinta-" + clide, Clide = clide, Username = clide };
                    accountsByCinta[account.Cinta] = account;
                    wolf.Handle(account, new WolfServiceReq { sync = new ReqSync() });
                }
                return wolf.Handle(account, req);
            }
        }

        /// <summary>
        /// Signs the account in as another device would: its current ticket stops being current.
        /// </summary>
        public void SignInElsewhere(string cinta)
        {
            lock (state)
            {
                ServerAccount account;
                if (accountsByCinta.TryGetValue(cinta, out account))
                {
                    account.CurrentTicket = NewTicket(account);
                }
            }
        }

        /// <summary>
        /// Forgets every ticket, as a restarted server would.
        /// </summary>
        public void ForgetSessions()
        {
            lock (state)
            {
                accountsByTicket.Clear();
                foreach (ServerAccount account in accountsByCinta.Values)
                {
                    account.CurrentTicket = null;
                }
            }
        }

        public void Dispose()
        {
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
            lock (clients)
            {
                foreach (TcpClient client in clients)
                {
                    client.Close();
                }
                clients.Clear();
            }
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    var thread = new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer client" };
                    thread.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (NetworkStream stream = client.GetStream())
                {
                    NetworkResponse message;
                    while ((message = MessageFrame.Read(stream)) != null)
                    {
                        ServerClientMessageHeader header;
                        ProtoItem answer = Answer(message, out header);
                        MessageFrame.Write(stream, header, answer == null ? null : answer.ToBytes(256));
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (clients)
                {
                    clients.Remove(client);
                }
                client.Close();
            }
        }

        private ProtoItem Answer(NetworkResponse message, out ServerClientMessageHeader header)
        {
            header = new ServerClientMessageHeader
            {
                tokenid = message.header.tokenid,
                service = message.header.service,
                method = message.header.method
            };

            try
            {
                if (message.header.service == UserServiceCommand.Service && message.header.method == AuthCommand.MethodName)
                {
                    return Auth(message.ReadBody<ReqAuth>(null));
                }
                if (message.header.service == WolfBatchCommand.Service && message.header.method == WolfBatchCommand.Method)
                {
                    return Batch(message.header.ticket, message.ReadBody<WolfServiceBatchReq>(null));
                }

                header.status = ServerClientMessageHeader.Status.UNKNOWN_METHOD;
                return null;
            }
            catch (Exception e)
            {
                Log("could not handle " + message.header.service + "/" + message.header.method + ": " + e);
                header.status = ServerClientMessageHeader.Status.SERVER_ERROR;
                return null;
            }
        }

        /// <summary>
        /// A cinta the server does not know (or none) makes a new account with a new player. A social
        /// id is linked to the first account that signs in with it; signed in from another account,
        /// it makes a conflict, and the player is offered both accounts. A sign-in by a social login
        /// (loginBy, as the player chose in a conflict) signs in the account linked to its id.
        /// </summary>
        private RespAuth Auth(ReqAuth req)
        {
            lock (state)
            {
                var socials = new[] { new KeyValuePair<LoginBy, string>(LoginBy.GOOGLEPLAY, req.googlePlayId),
                    new KeyValuePair<LoginBy, string>(LoginBy.GAMECENTER, req.gameCenterId), new KeyValuePair<LoginBy, string>(LoginBy.FACEBOOK, req.facebookId) };
                ServerAccount account = null;
                foreach (var social in socials)
                {
                    if (social.Key == req.loginBy && !string.IsNullOrEmpty(social.Value)) accountsBySocialId.TryGetValue(social.Key + ":" + social.Value, out account);
                }
                if (account == null && (string.IsNullOrEmpty(req.cinta) || !accountsByCinta.TryGetValue(req.cinta, out account)))
                {
                    int n = ++nextId;
                    account = new ServerAccount
                    {
                        Cinta = "cinta-" + n + "-" + Guid.NewGuid().ToString("N"),
                        Clide = "clide-" + n,
                        Username = "player" + n
                    };
                    accountsByCinta[account.Cinta] = account;
                    Log("new account " + account.Cinta + " playing " + account.Clide);
                }

                var conflicts = new List<LoginConflict>();
                foreach (var social in socials)
                {
                    ServerAccount linked;
                    if (string.IsNullOrEmpty(social.Value)) continue;
                    if (!accountsBySocialId.TryGetValue(social.Key + ":" + social.Value, out linked)) accountsBySocialId[social.Key + ":" + social.Value] = account;
                    else if (linked != account) conflicts.Add(new LoginConflict { clide = linked.Clide, type = social.Key });
                }
                if (conflicts.Count > 0) conflicts.Insert(0, new LoginConflict { clide = account.Clide, type = LoginBy.DEVICE });

                account.CurrentTicket = NewTicket(account);
                account.MissedNotifications.AddRange(missedNotifications);
                missedNotifications.Clear();
                Log("signed in " + account.Clide + " by " + req.loginBy);
                return new RespAuth
                {
                    conflicts = conflicts.ToArray(),
                    status = RespStatus.OK,
                    authStatus = AuthResponseStatus.OK,
                    ticket = account.CurrentTicket,
                    cinta = account.Cinta,
                    clide = account.Clide,
                    username = account.Username
                };
            }
        }

        private string NewTicket(ServerAccount account)
        {
            string ticket = Guid.NewGuid().ToString("N");
            accountsByTicket[ticket] = account;
            return ticket;
        }

        private WolfServiceBatchResp Batch(string ticket, WolfServiceBatchReq batch)
        {
            lock (state)
            {
                ServerAccount account;
                if (string.IsNullOrEmpty(ticket) || !accountsByTicket.TryGetValue(ticket, out account))
                {
                    return new WolfServiceBatchResp { status = RespStatus.ERROR, errorCode = ErrorUnknownTicket, errorMessage = "Unknown ticket" };
                }
                if (account.CurrentTicket != ticket)
                {
                    return new WolfServiceBatchResp { status = RespStatus.PLAYING_ON_ANOTHER_DEVICE, errorMessage = "Signed in on another device" };
                }
                if (ReloadRequired)
                {
                    return new WolfServiceBatchResp { status = RespStatus.RELOAD, errorMessage = "Reload required" };
                }

                foreach (WolfServiceReq req in batch.requests)
                {
                    if (req.type == ReqRepType.PreSync && account.Player == null)
                    {
                        return new WolfServiceBatchResp { status = RespStatus.ERROR, errorMessage = "No player for this account yet" };
                    }
                }

                var responses = new List<WolfServiceResp>();
                foreach (WolfServiceReq req in batch.requests)
                {
                    handled.Add(req);
                    responses.Add(wolf.Handle(account, req));
                }
                return new WolfServiceBatchResp { status = RespStatus.OK, responses = responses.ToArray() };
            }
        }

        internal static void Log(string message)
        {
            Console.WriteLine("[GameServer] " + message);
        }
    }
}
