using System;
using System.Collections;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// One request to the game service. Execute(WolfServiceReq) fills the request and applies the
    /// command's local effect; it runs when the request is built, that is when the command is
    /// enqueued (at once in mocked comms too). The response, or the news that the server could not
    /// be reached, comes back through HandleResponse and HandleOffline.
    /// </summary>
    public abstract class WolfServiceCommand
    {
        private WolfServiceResult result;
        private Action<WolfServiceResp> onResponse;
        private Action onOffline;

        protected abstract void Execute(WolfServiceReq req);

        /// <summary>
        /// A command that somebody waits on is flushed at once, without waiting for the batch
        /// interval.
        /// </summary>
        internal virtual bool isRPC
        {
            get { return result != null || onResponse != null; }
        }

        /// <summary>
        /// The request built by CreateRequest; null until then.
        /// </summary>
        internal WolfServiceReq Request { get; private set; }

        /// <summary>
        /// Builds the request once; later calls hand back the same request, so the local effect
        /// is applied only once even when the request is sent again.
        /// </summary>
        internal WolfServiceReq CreateRequest(int id)
        {
            if (Request == null)
            {
                var req = new WolfServiceReq();
                req.id = id;
                Execute(req);
                Request = req;
            }
            return Request;
        }

        /// <summary>
        /// Notifications that came with the answer are live ones: they reach the session's
        /// notifications before the command's own handling.
        /// </summary>
        internal virtual void HandleResponse(WolfServiceResp resp)
        {
            if (resp != null && resp.notifications.Length > 0 && Session.Exists)
            {
                Session.Instance.Notifications.Add(resp.notifications, NotificationPeriod.Live);
            }

            if (result != null)
            {
                result.Response = resp;
                result.Finished = true;
            }

            if (onResponse != null)
            {
                onResponse(resp);
            }
        }

        internal virtual void HandleOffline()
        {
            if (result != null)
            {
                result.Offline = true;
            }

            if (onOffline != null)
            {
                onOffline();
            }
        }

        /// <summary>
        /// Mocked comms: there is no server, so the command applies its local effect and its
        /// waiters hear that it was offline.
        /// </summary>
        internal virtual void HandleMocked()
        {
            CreateRequest(0);
            HandleOffline();
        }

        /// <summary>
        /// Coroutine that sends the command as an RPC and ends when the response or the offline
        /// news has reached the result.
        /// </summary>
        public IEnumerator Execute(WolfServiceResult result)
        {
            this.result = result;
            Send();
            while (!result.Finished && !result.Offline)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Sends the command as an RPC; onResponse gets the response, onOffline is called when the
        /// server could not be reached.
        /// </summary>
        public void Execute(Action<WolfServiceResp> onResponse, Action onOffline = null)
        {
            this.onResponse = onResponse;
            this.onOffline = onOffline;
            Send();
        }

        private void Send()
        {
            if (DeviceSettings.MockedComms)
            {
                HandleMocked();
                // An override of HandleMocked may not report offline; the waiter still has to end.
                if (result != null)
                {
                    result.Offline = true;
                }
                return;
            }

            Session.Instance.Network.Execute(this);
        }

        public override string ToString()
        {
            return GetType().Name + (Request == null ? string.Empty : "#" + Request.id);
        }
    }
}
