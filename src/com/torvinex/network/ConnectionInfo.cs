namespace com.torvinex.network
{
    /// <summary>
    /// Where a network connects to, and whether it is connected now.
    /// </summary>
    public class ConnectionInfo
    {
        public string host;
        public int port;
        public bool connected;

        public override string ToString()
        {
            return host + ":" + port + (connected ? " (connected)" : " (not connected)");
        }
    }
}
