namespace com.torvinex.network
{
    /// <summary>
    /// Told by an INetwork when its connection comes up or is lost. A Disconnect asked for by the
    /// owner is not reported.
    /// </summary>
    public interface NetworkListener
    {
        void OnNetworkConnected();

        void OnNetworkDisconnected();
    }
}
