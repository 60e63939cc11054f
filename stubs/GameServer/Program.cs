// Stand-in for the game's server (outside code): runs the server on this machine until stopped.
using System;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        /// <summary>
        /// Serves on the port the client's AppConfig points at, or on the port given as the first
        /// argument.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : AppConfig.DefaultServerPort;
            using (var server = new GameServer())
            {
                server.Start(port);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }
        }
    }
}
