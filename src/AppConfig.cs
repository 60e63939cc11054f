using com.torvinex.network;

/// <summary>
/// The build's settings: where its servers are and how it loads assets. This build talks to the
/// game's server on this machine.
/// </summary>
public class AppConfig
{
    /// <summary>
    /// Assets come from Resources; no asset bundles are downloaded.
    /// </summary>
    public static bool ASSET_BUNDLES = false;

    public const int DefaultServerPort = 7710;

    public string name;

    /// <summary>
    /// Config entries that name an environment group apply only to builds of that group.
    /// </summary>
    public string group;

    /// <summary>
    /// The environment named in log messages.
    /// </summary>
    public string logEnv;

    public NetworkConfig networkConfig;

    static readonly AppConfig selected = new AppConfig
    {
        name = "local",
        group = "local",
        logEnv = "local",
        networkConfig = new NetworkConfig
        {
            host = "localhost",
            port = DefaultServerPort
        }
    };

    public static AppConfig Selected()
    {
        return selected;
    }
}
