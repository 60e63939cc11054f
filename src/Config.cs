using com.torvinex.wolf.config;
using UnityEngine;
using valvivex;

/// <summary>
/// The game config as the game reads it. Shared is the config the server sent last (GameHandle);
/// until one has arrived it is the baked copy shipped under Resources (SharedBaked), the game
/// handle's own fallback, which is also the fallback for assets the live config leaves unset.
/// </summary>
public static class Config
{
    /// <summary>
    /// Resources path of the baked game config, the file Resources/config/gameconfig.bytes.
    /// </summary>
    public const string BakedGameConfigPath = "config/gameconfig";

    static readonly ConfigHandle<GameConfig> gameHandle = new ConfigHandle<GameConfig>("gameconfig", () => SharedBaked);
    static GameConfig sharedBaked;

    public static ConfigHandle<GameConfig> GameHandle { get { return gameHandle; } }

    /// <summary>
    /// Loaded on first use and kept for the rest of the run.
    /// </summary>
    public static GameConfig SharedBaked
    {
        get
        {
            if (sharedBaked == null) { sharedBaked = ConfigHandle<GameConfig>.LoadBaked(BakedGameConfigPath); }
            return sharedBaked;
        }
    }

    public static GameConfig Shared { get { return GameHandle.Data; } }

    static readonly ConfigHandle<com.torvinex.wolf.langconfig.LangConfig> langHandle = new ConfigHandle<com.torvinex.wolf.langconfig.LangConfig>("langconfig");
    static readonly NewsConfigHandle newsHandle = new NewsConfigHandle();

    /// <summary>
    /// The language config the server sent last; the game's texts come from it.
    /// </summary>
    public static ConfigHandle<com.torvinex.wolf.langconfig.LangConfig> LangHandle { get { return langHandle; } }

    public static com.torvinex.wolf.langconfig.LangConfig LangConfig { get { return LangHandle.Data; } }

    /// <summary>
    /// The news feed the server sent last.
    /// </summary>
    public static NewsConfigHandle NewsHandle { get { return newsHandle; } }

    public static com.torvinex.wolf.newsconfig.NewsConfig NewsConfig { get { return NewsHandle.Data; } }

    /// <summary>
    /// The root Shared is registered to. Items made with it resolve their ids in Shared.
    /// </summary>
    public static ValvivexRoot Root { get { return Shared.Root; } }

    public static GlobalsConfig Globals { get { return Shared.globals; } }

    public static UIConfig UIConfig { get { return Shared.uiConfig; } }

    public static BattleConfig WorldConfig { get { return Shared.battleConfig; } }

    public static FeatureConfig Features { get { return Shared.feature; } }

    /// <summary>
    /// The application's version, as opposed to Shared.version, the config's own.
    /// </summary>
    public static string Version { get { return Application.version; } }

    public static TroopTemplate GetTroopById(string id) { return Shared.GetTroopById(id); }

    public static BuildingTemplate GetBuildingById(string id) { return Shared.GetBuildingById(id); }
}
