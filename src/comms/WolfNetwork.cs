/*
 * Manages the connection to the game server and sends queued commands in batches. A coroutine
 * loop, started by Create, drives a small state machine. In Disconnected it tries to connect at
 * set intervals. In Queueing it flushes the command queue when timing and auth allow, and each
 * reply moves it back to Queueing or tears everything down. Replies in a batch are matched to
 * their commands by id. Dispose saves the auth settings, closes the network and sets Shutdown,
 * which also ends the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.network;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    public class WolfNetwork : NetworkListener, ISessionManaged
    {
        /// <summary>
        /// Only Queueing and Sending count as online. Shutdown is the starting state and ends the
        /// Loop coroutine.
        /// </summary>
        public enum WolfNetworkStatus
        {
            Disconnected,
            Connecting,
            Authenticating,
            Queueing,
            Sending,
            Shutdown
        }

        private WolfNetworkStatus status = WolfNetworkStatus.Shutdown;
        private INetwork network;
        private CommandQueue queue = new CommandQueue();

        /// <summary>
        /// MinValue means due now: the first flush or connect is not delayed, and FlushASAP resets
        /// the flush time to it.
        /// </summary>
        private DateTime nextFlushTime = DateTime.MinValue;
        private DateTime nextConnectTime = DateTime.MinValue;
        /// <summary>
        /// Set by the first Auth call and not cleared anywhere in this class, so each later connect
        /// authenticates again on its own.
        /// </summary>
        private bool authOnConnect;
        /// <summary>
        /// Starts at DateTime's default, so before the first reply the time since the last response
        /// is very large and never holds back a flush.
        /// </summary>
        private DateTime lastResponseTime;

        public WolfNetwork()
        {
            authenticator = new Authenticator();

            new com.torvinex.network.proto.ServerClientMessageHeader();
        }

        private Authenticator authenticator { get; set; }

        public AuthSettings AuthSettings
        {
            get { return authenticator.Settings; }
        }

        /// <summary>
        /// These values are read from the shared config on every access. The intervals and the send
        /// delay are used as milliseconds below.
        /// </summary>
        private int batchSize
        {
            get { return Config.Shared.globals.networkBatchSize; }
        }

        private int flushInterval
        {
            get { return Config.Shared.globals.networkFlushInterval; }
        }

        private int connectInterval
        {
            get { return Config.Shared.globals.networkConnectInterval; }
        }

        private int minSendDelayAfterResponseMs
        {
            get { return Config.Shared.globals.minSendDelayAfterResponseMs; }
        }

        public WolfNetworkStatus Status
        {
            get { return status; }
            private set
            {
                if (status == value)
                {
                    return;
                }

                status = value;
            }
        }

        public bool IsNewVillage()
        {
            return authenticator.Settings.Cinta == null;
        }

        public void GoOnline()
        {
            Logger.InfoCh("comms", GetHashCode() + " Going online",
                "Cinta:", authenticator == null
                    ? "no authenticator settings"
                    : (authenticator.Settings == null ? "no authenticator" : authenticator.Settings.Cinta),
                "Clide:", authenticator == null
                    ? "no authenticator settings"
                    : (authenticator.Settings == null ? "no authenticator" : authenticator.Settings.Clide),
                "GooglePlay:", WolfSocial.GetGooglePlayId(), "GameCenter:", WolfSocial.GetGameCenterId(), "Facebook:",
                WolfSocial.GetFacebookId());

            // With mocked comms, the method returns before Create, so no network or loop exists.
            if (DeviceSettings.MockedComms)
            {
                Logger.InfoCh("comms", GetHashCode() + " Device Mode is Offline");
                return;
            }

            if (Status == WolfNetworkStatus.Shutdown)
            {
                Create();
            }

            // Setting the connect time to now makes the loop try to connect on its next pass in
            // Disconnected.
            nextConnectTime = DateTime.Now;
        }

        internal void Enqueue(WolfServiceCommand request)
        {
            queue.Enqueue(request);
        }

        /// <summary>
        /// This overload skips the queue and sends right away with the current auth ticket.
        /// </summary>
        internal void Execute(UserServiceCommand request, Action<BaseResp> onResponse)
        {
            request.Send(network, authenticator.AuthTicket, onResponse);
        }

        internal void Execute(WolfServiceCommand request)
        {
            // Unlike Enqueue, this overload starts the network first when it is shut down.
            if (status == WolfNetworkStatus.Shutdown)
            {
                GoOnline();
            }

            Enqueue(request);
        }

        public bool IsOnline()
        {
            return status == WolfNetworkStatus.Queueing || status == WolfNetworkStatus.Sending;
        }

        public ConnectionInfo ConnectionInfo()
        {
            if (network == null)
            {
                return null;
            }

            return network.ConnectionInfo;
        }

        public IEnumerator Loop()
        {
            // Runs once per frame until Shutdown. Connecting, Authenticating and Sending wait for
            // callbacks and do nothing here.
            while (Status != WolfNetworkStatus.Shutdown)
            {
                switch (Status)
                {
                    case WolfNetworkStatus.Disconnected:
                        if (ShouldTryConnect())
                        {
                            TryConnect();
                        }
                        break;

                    case WolfNetworkStatus.Queueing:
                        if (ShouldFlush())
                        {
                            Flush();
                        }
                        break;
                }
                yield return null;
            }
        }

        public void FlushASAP()
        {
            nextFlushTime = DateTime.MinValue;
        }

        protected bool ShouldTryConnect()
        {
            // A queued RPC forces a connect attempt right away, ignoring the connect interval.
            return queue.ContainsRPC() || DateTime.Now >= nextConnectTime;
        }

        private void TryConnect()
        {
            Logger.InfoCh("comms", GetHashCode(), "Connecting to ..." + network);
            // The next attempt time is set before trying, so a failed or unreachable attempt is
            // retried after connectInterval, for example 5000 ms later when the value is 5000.
            nextConnectTime = DateTime.Now.AddMilliseconds(connectInterval);
            // When the device reports no internet, the disconnect handling runs directly instead
            // of calling Connect.
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
            {
                Logger.InfoCh("comms", GetHashCode(), "network is not reachable");
                OnNetworkDisconnected();
            }
            else
            {
                Status = WolfNetworkStatus.Connecting;
                network.Connect();
            }
        }

        private void HandleError()
        {
            // Clearing the queue drops all pending commands, and Dispose then sets Shutdown, which
            // ends the loop.
            queue.Clear();
            Dispose();
        }

        protected bool ShouldFlush()
        {
            // A flush needs a trigger: an RPC waiting, more than batchSize commands queued, or the
            // flush time reached. It also needs the minimum gap since the last reply, a network
            // and an auth ticket. Example: with batchSize 20 and 21 commands queued, a flush is
            // due before nextFlushTime.
            return
                (queue.ContainsRPC() || queue.Count > batchSize || DateTime.Now >= nextFlushTime) &&
                MillisecondsSinceLastResponse() >= minSendDelayAfterResponseMs &&
                network != null &&
                authenticator.AuthTicket != null;
        }

        protected void Flush()
        {
            if (status != WolfNetworkStatus.Queueing)
            {
                Logger.WarnCh("comms", GetHashCode(), "Unexpected flush during ", status);
            }

            // CreateBatch takes at most batchSize requests, and an empty batch leaves the status
            // at Queueing.
            List<WolfServiceReq> batch = queue.CreateBatch(batchSize);
            if (batch.Count == 0)
            {
                return;
            }

            // The status stays Sending until the callback runs, so Loop does not flush again in
            // the meantime.
            Status = WolfNetworkStatus.Sending;
            var command = new WolfBatchCommand();
            command.Send(network, authenticator.AuthTicket, batch, (response) =>
            {
                if (response == null)
                {
                    // A null response is treated as fatal: an error is raised and the network is
                    // torn down.
                    App.Instance.Errors.Throw(new ErrorIncident(11, null, "BLANK RPC RESPONSE"));
                    HandleError();
                    return;
                }

                Logger.InfoCh("comms", "Received (by ", GetHashCode(), "): ", response.status);
                if (response.status != RespStatus.OK)
                {
                    // A failed batch holding only a PreSync is not treated as an error. Its
                    // command gets a null response, and normal queueing resumes.
                    bool failedPreSync = batch.Count == 1 && batch.First().type == ReqRepType.PreSync;
                    if (failedPreSync)
                    {
                        // assume that we are making a new user
                        WolfServiceReq req = batch.First();
                        WolfServiceCommand presyncCommand = queue.Confirmed(req.id);
                        Logger.InfoCh("comms", "PreSync request failed - assuming no user");
                        MarkNextFlushTimes();
                        presyncCommand.HandleResponse(null);
                        MoveStateToQueueing();
                    }
                    else
                    {
                        // Apart from the PreSync case, every non-OK status raises an error and
                        // then shuts the network down through HandleError.
                        if (response.status == RespStatus.PLAYING_ON_ANOTHER_DEVICE || response.errorCode == 1033)
                        {
                            App.Instance.Errors.ThrowNonCritical(
                                Lang.Tran("logged-in-another", "You have logged in on another device. Please reload."),
                                Lang.Tran("logged-in-another-reload", "Reload")
                            );
                        }
                        else if (response.status == RespStatus.RELOAD)
                        {
                            App.Instance.Errors.ThrowNonCritical(
                                Lang.Tran("server-reload-desc", "We have improved the game please reload."),
                                Lang.Tran("server-reload", "Reload")
                            );
                        }
                        else
                        {
                            // A zero error code is replaced by 11, so the incident always carries
                            // a code.
                            int errorCode = response.errorCode == 0 ? 11 : response.errorCode;
                            App.Instance.Errors.Throw(new ErrorIncident(errorCode, null,
                                "RPC ERROR: " + response.errorMessage));
                        }

                        HandleError();
                    }
                }
                else
                {
                    // Flush times are marked before the replies are handled, so the next flush
                    // waits flushInterval from this reply.
                    MarkNextFlushTimes();
                    foreach (WolfServiceResp subResponse in response.responses)
                    {
                        // A reply whose id matches no command is only logged.
                        WolfServiceCommand subCommand = queue.Confirmed(subResponse.id);
                        if (subCommand != null)
                        {
                            subCommand.HandleResponse(subResponse);
                        }
                        else
                        {
                            Logger.ErrorCh("comms", 9, "Could not find command mapped to " + subResponse.id);
                        }
                    }

                    // The status goes back to Queueing only if it is still Sending, so a state set
                    // while the replies were handled is kept.
                    MoveStateToQueueing();
                }
            });
        }

        private void MarkNextFlushTimes()
        {
            nextFlushTime = DateTime.Now.AddMilliseconds(flushInterval);
            // The response gap uses UTC and flush scheduling uses local time. Each value is only
            // compared against the same clock.
            lastResponseTime = DateTime.UtcNow;
        }

        private void MoveStateToQueueing()
        {
            if (Status == WolfNetworkStatus.Sending)
            {
                Status = WolfNetworkStatus.Queueing;
            }
        }

        public double MillisecondsSinceLastResponse()
        {
            return (DateTime.UtcNow - lastResponseTime).TotalMilliseconds;
        }

        public void Create()
        {
            // Setting the field directly skips the Status setter. The new Loop coroutine starts in
            // Disconnected and connects once nextConnectTime is due.
            status = WolfNetworkStatus.Disconnected;
            if (authenticator == null)
            {
                authenticator = new Authenticator();
            }
            // Each call creates a fresh network and registers this object for connect and
            // disconnect callbacks and for push messages.
            network = SANetwork.Create(AppConfig.Selected().networkConfig);

            network.NetworkListener = this;
            network.OnPushMessageReceived += NetworkOnOnPushMessageReceived;
            // A serialization failure only changes the log line; creating the network still
            // succeeds.
            try
            {
                Logger.InfoCh("comms",
                    GetHashCode() + " Network created " +
                    JsonFx.Json.JsonWriter.Serialize(AppConfig.Selected().networkConfig));
            }
            catch (Exception e)
            {
                Logger.WarnCh("comms", GetHashCode() + " Network created, error serializing network config : " + e);
            }

            Session.Instance.StartCoroutine(Loop());
        }

        private void NetworkOnOnPushMessageReceived(NetworkResponse networkResponse)
        {
            // Only pushes with tokenid "ERROR" raise an error, carrying the header status. Any
            // other push is logged as unexpected.
            if (networkResponse.header.tokenid == "ERROR")
            {
                var incident = new ErrorIncident(10, Lang.Tran("gateway-response-error", "Gateway response error."),
                    networkResponse.header.status.ToString());
                App.Instance.Errors.Throw(incident);
            }
            else
            {
                Logger.WarnCh("comms", "Unexpected push notification received", networkResponse.header.tokenid);
            }
        }

        public void Update()
        {
        }

        public void Dispose()
        {
            if (authenticator != null)
            {
                authenticator.Settings.Save();
            }

            if (network != null)
            {
                // The field is cleared before closing, so callbacks during shutdown, such as
                // OnNetworkDisconnected, find no network and do nothing.
                INetwork toClose = network;
                network = null;
                try
                {
                    toClose.OnPushMessageReceived -= NetworkOnOnPushMessageReceived;
                    // Pending calls get up to 5 seconds to go out before disconnecting. Any
                    // exception is logged, and Shutdown is still reached.
                    toClose.FlushCallsBlocking(5.0f);
                    toClose.Disconnect();
                    toClose.Dispose();
                    Logger.InfoCh("comms", GetHashCode(), "Network stopped");
                }
                catch (Exception e)
                {
                    Logger.WarnCh("comms", GetHashCode(), "Network not cleanly stopped", e);
                }
            }

            // After this, GoOnline recreates the network and the authenticator.
            authenticator = null;
            Status = WolfNetworkStatus.Shutdown;
        }

        public void Resume()
        {
            if (network == null)
            {
                return;
            }
            network.Resume();
        }

        public void Pause()
        {
            if (network != null)
            {
                // Queued commands are flushed before pausing and given up to 5 seconds, so they
                // are not left waiting during the pause.
                if (status == WolfNetworkStatus.Queueing && queue.Count > 0)
                {
                    Flush();
                }
                network.FlushCallsBlocking(5.0f);
                network.Pause();
            }
        }

        public void StopForDestroy()
        {
            if (network == null)
            {
                // Already Destroyed
                return;
            }

            // This only pauses the network; unlike Dispose, it keeps the network assigned.
            network.Pause();
        }

        public void Purge()
        {
            queue.Clear();
        }

        public void OnNetworkConnected()
        {
            if (status == WolfNetworkStatus.Connecting)
            {
                // In Queueing, ShouldFlush still waits for an auth ticket. If authOnConnect is
                // set, Auth switches straight to Authenticating.
                Status = WolfNetworkStatus.Queueing;
            }

            if (authOnConnect)
            {
                Auth();
            }
        }

        public void Auth()
        {
            authOnConnect = true;

            Status = WolfNetworkStatus.Authenticating;
            // An OK result allows flushing. Any other result disconnects and sets Shutdown, which
            // ends the loop.
            authenticator.DoAuth(network, authStatus =>
            {
                Logger.InfoCh("comms", GetHashCode(), "Auth Response", authStatus);
                if (authStatus == AuthResponseStatus.OK)
                {
                    Status = WolfNetworkStatus.Queueing;
                }
                else
                {
                    Status = WolfNetworkStatus.Shutdown;
                    network.Disconnect();
                }
            });
        }

        public void OnNetworkDisconnected()
        {
            if (network != null)
            {
                UnityEngine.Debug.Log("OnNetworkDisconnected");
                Status = WolfNetworkStatus.Disconnected;
                // The queue is told about the disconnect before the error shows. From
                // Disconnected, Loop tries to connect again.
                queue.HandleDisconnect();
                Analytics.TrackEvent("comms.disconnect", new Dictionary<string, string>
                {
                    {"app_funnel_page", UnityEngine.Application.internetReachability.ToString()}
                });

                App.Instance.Errors.ThrowNonCritical(
                    Lang.Tran("dialog-disconnected",
                        "Could not connect to server. Please check your internet connection."), null);
            }
        }

        public void AddLogFields(IDictionary<string, string> fields)
        {
            fields.Add("clientNetworkStatus", Status.ToString());
            if (queue.Count > 0)
            {
                fields.Add("networkQueueLength", queue.Count.ToString());
                fields.Add("networkQueueCommands", queue.GetForLog());
            }

            if (AuthSettings.Username != null)
            {
                fields.Add("networkUsername", AuthSettings.Username);
            }
        }
    }
}
