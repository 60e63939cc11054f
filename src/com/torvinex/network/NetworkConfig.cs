namespace com.torvinex.network
{
    /// <summary>
    /// Where SANetwork connects to. AppConfig holds one for each environment.
    /// </summary>
    public class NetworkConfig
    {
        public string host;
        public int port;
        public int connectTimeoutMs = 5000;
    }
}
