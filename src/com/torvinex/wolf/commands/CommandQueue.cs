using System.Collections.Generic;
using System.Linq;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// Commands waiting for the game service, in the order they were enqueued. A command is pending
    /// until a batch takes it, then in flight until its response confirms it by request id.
    /// </summary>
    public class CommandQueue
    {
        private readonly List<WolfServiceCommand> pending = new List<WolfServiceCommand>();
        private readonly Dictionary<int, WolfServiceCommand> inFlight = new Dictionary<int, WolfServiceCommand>();
        private int nextId = 1;

        /// <summary>
        /// Commands not yet taken into a batch.
        /// </summary>
        public int Count
        {
            get { return pending.Count; }
        }

        /// <summary>
        /// With mocked comms nothing is queued: the command applies its mocked handling at once.
        /// Otherwise its request is built now (which applies its local effect, as mocked comms
        /// do at once) and waits for a batch.
        /// </summary>
        public void Enqueue(WolfServiceCommand command)
        {
            if (DeviceSettings.MockedComms)
            {
                command.HandleMocked();
                return;
            }

            command.CreateRequest(nextId++);
            pending.Add(command);
        }

        public bool ContainsRPC()
        {
            return pending.Any(c => c.isRPC);
        }

        /// <summary>
        /// Takes up to max pending commands, with the requests built when they were enqueued, and
        /// marks them in flight.
        /// </summary>
        public List<WolfServiceReq> CreateBatch(int max)
        {
            var batch = new List<WolfServiceReq>();
            while (pending.Count > 0 && batch.Count < max)
            {
                WolfServiceCommand command = pending[0];
                pending.RemoveAt(0);
                WolfServiceReq req = command.Request;
                inFlight[req.id] = command;
                batch.Add(req);
            }
            return batch;
        }

        /// <summary>
        /// Removes the in-flight command sent with this request id and returns it, or null when no
        /// command waits for that id.
        /// </summary>
        public WolfServiceCommand Confirmed(int id)
        {
            WolfServiceCommand command;
            if (inFlight.TryGetValue(id, out command))
            {
                inFlight.Remove(id);
                return command;
            }
            return null;
        }

        /// <summary>
        /// Every queued command hears that the connection was lost. Commands in flight and commands
        /// that somebody waits on are dropped; the others stay pending and go out after the next
        /// connect.
        /// </summary>
        public void HandleDisconnect()
        {
            List<WolfServiceCommand> all = inFlight.Values.Concat(pending).ToList();
            inFlight.Clear();
            pending.RemoveAll(c => c.isRPC);

            foreach (WolfServiceCommand command in all)
            {
                command.HandleOffline();
            }
        }

        public void Clear()
        {
            pending.Clear();
            inFlight.Clear();
        }

        public string GetForLog()
        {
            return string.Join(",", pending.Select(c => c.ToString()).ToArray());
        }
    }
}
