using System;
using System.Globalization;
using com.torvinex.wolf.langconfig;
using com.torvinex.wolf.config;
using com.torvinex.rpc.userservice;
using UnityEngine;

public class DeviceSettings
{
#region Public enums

    public enum SocialStatus
    {
        LoginDisabled,
        LoginEnabled,
        Unknown
    }

#endregion

#region Public delegates and events

    public static event Action<bool> ChatNotificationBubbleChanged;

#endregion

#region Public properties

    public static bool SkipReqs = false;


    public static bool UseWIPPrefabs { 
        get { return false; } 
    }

    public static bool DevLogin {
        get {
            int def = 1;
#if DEVELOPMENT_BUILD
            def = 1;
#endif
#if !DEVELOPMENT_BUILD
            def = 0;
#endif
            return PlayerPrefs.GetInt(DEV_LOGIN_KEY,def) > 0;
        }
        set {
            PlayerPrefs.SetInt(DEV_LOGIN_KEY, (value) ? 1 : 0);
        }
    }


    public static bool MockedComms {
        get {
            int def = 0;
            return PlayerPrefs.GetInt(OFFLINE_MODE_KEY,def) > 0;
        }
        set {
            PlayerPrefs.SetInt(OFFLINE_MODE_KEY, (value) ? 1 : 0);
        }
    }

    public static bool DebugTroops {
        get { return PlayerPrefs.GetInt(DEBUG_TROOPS_KEY, 0) > 0; }
        set { PlayerPrefs.SetInt(DEBUG_TROOPS_KEY, (value) ? 1 : 0); }
    }

    public static bool DebugShop {
        get { return PlayerPrefs.GetInt(DEBUG_SHOP_KEY, 0) > 0; }
        set { PlayerPrefs.SetInt(DEBUG_SHOP_KEY, (value) ? 1 : 0); }
    }

    public static bool BackgroundPreloadBundles {
    	get { return PlayerPrefs.GetInt(BACKGROUND_PRELOAD_BUNDLES_KEY, 1) > 0; }
    	set { PlayerPrefs.SetInt(BACKGROUND_PRELOAD_BUNDLES_KEY, (value) ? 1 : 0); }
    }

    public static bool TileLogger {
        get { return PlayerPrefs.GetInt(TILE_LOGGER_KEY, 0) > 0; }
        set { PlayerPrefs.SetInt(TILE_LOGGER_KEY, (value) ? 1 : 0); }
    }

    public static string SavedVillageName {
        get {
            return PlayerPrefs.GetString(SAVED_VILLAGE_NAME,"default");
        }
        set {
            PlayerPrefs.SetString(SAVED_VILLAGE_NAME,value);
        }
    }

    public static string EarlyAccessCode {
        get {
            if (!EnvironmentPrefs.HasKey(EARLY_ACCESS_CODE) && PlayerPrefs.HasKey(EARLY_ACCESS_CODE)) {
               var t = PlayerPrefs.GetString(EARLY_ACCESS_CODE, null);
               PlayerPrefs.DeleteKey(EARLY_ACCESS_CODE);
               EnvironmentPrefs.SetString(EARLY_ACCESS_CODE, t);
            }
            return EnvironmentPrefs.GetString(EARLY_ACCESS_CODE, null);
        }
        set { EnvironmentPrefs.SetString(EARLY_ACCESS_CODE,value); }
    }

    public static string LastLaunchedAppVersion {
        get { return PlayerPrefs.GetString(LASTLAUNCHED_APP_VERSION); }
        set { PlayerPrefs.SetString(LASTLAUNCHED_APP_VERSION, value); }
    }
    public static string TroopRequestMessage
    {
        get { return EnvironmentPrefs.GetString(TROOP_REQUEST_MESSAGE, string.Empty); }
        set { EnvironmentPrefs.SetString(TROOP_REQUEST_MESSAGE, value); }
    }

    public static long RegistrationTimestamp
    {
        get { return EnvironmentPrefs.HasKey(REGISTRATION_TIMESTAMP) ? EnvironmentPrefs.GetLong(REGISTRATION_TIMESTAMP, 0) : 0; }
        set { EnvironmentPrefs.SetLong(REGISTRATION_TIMESTAMP, value); }
    }

    public static string Language {
        get {
            if (string.IsNullOrEmpty(_language)) {
                _language = PlayerPrefs.GetString(LANGUAGE);
                if (string.IsNullOrEmpty(_language)) {
                    _language = "en";
                    PlayerPrefs.SetString(LANGUAGE, _language);
                }
            }
            return _language;
        }
        set {
            _language = value;
            PlayerPrefs.SetString(LANGUAGE, _language);
            UpdateCulture(_language);
        }
    }

    public static void UpdateCulture()
    {
        UpdateCulture(Language);
    }
    
    private static void UpdateCulture(string languageCode)
    {
        var config = Config.LangConfig.GetLanguageById(languageCode);
        var culture = SALang.Culture;

        if(languageCode != null && culture.TwoLetterISOLanguageName.ToLower() != languageCode.ToLower())
        {
            if(CultureInfo.CurrentCulture != null && CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower() == languageCode.ToLower())
            {
                SALang.Culture = CultureInfo.CurrentCulture;
            }
            else if(config != null)
            {
                SALang.Culture = CultureInfo.GetCultureInfo(config.defaultCulture);
            }
        }
    }

    public static bool LanguageChanged {
        get { return !string.IsNullOrEmpty(PlayerPrefs.GetString(LANGUAGE_CHANGED)); }
        set {
            if (value) {
                PlayerPrefs.SetString(LANGUAGE_CHANGED,"true");
            } else {
                PlayerPrefs.DeleteKey(LANGUAGE_CHANGED);
            }
        }
    }

    public static string Country {
        get { return PlayerPrefs.GetString(COUNTRY_KEY); }
        set { PlayerPrefs.SetString(COUNTRY_KEY, value); }
    }

    public static bool ChatNotificationBubble {
        get { return EnvironmentPrefs.GetInt(CHAT_NOTIFICATION_BUBBLE, 1) > 0; }
        set { EnvironmentPrefs.SetInt(CHAT_NOTIFICATION_BUBBLE, (value) ? 1 : 0);
            if (ChatNotificationBubbleChanged != null) ChatNotificationBubbleChanged(value);
        }
    }

    public static bool SkipTutorial
    {
        get { return EnvironmentPrefs.GetInt(SKIP_TUTORIAL, 0) > 0; }
        set { EnvironmentPrefs.SetInt(SKIP_TUTORIAL, (value) ? 1 : 0);  }
    }

    public static long SessionScreenTimestamp {
        get {
            if (PlayerPrefs.HasKey(SESSION_START_TIMESTAMP)) {
                var s = PlayerPrefs.GetString(SESSION_START_TIMESTAMP, "0");
                var v = 0L;
                if (long.TryParse(s, out v)) {
                    return v;
                }
            }
            return 0;
        }
        set {
            if (value > 0) {
                PlayerPrefs.SetString(SESSION_START_TIMESTAMP, value.ToString());
            } else {
                PlayerPrefs.DeleteKey(SESSION_START_TIMESTAMP);
            }
        }
    }

    public static string SessionLastScreen {
        get { return PlayerPrefs.GetString(SESSION_LAST_SCREEN); }
        set {
            if (string.IsNullOrEmpty(value)) {
                PlayerPrefs.DeleteKey(SESSION_LAST_SCREEN);
            } else {
                PlayerPrefs.SetString(SESSION_LAST_SCREEN, value);
            }
        }
    }
    
    public static bool MusicEnabled
    {
        get { return PlayerPrefs.GetInt(MUSIC_KEY, 1) > 0; }
        set { PlayerPrefs.SetInt(MUSIC_KEY, (value) ? 1 : 0); }
    }

    public static bool SfxEnabled
    {
        get { return PlayerPrefs.GetInt(SFX_KEY, 1) > 0; }
        set { PlayerPrefs.SetInt(SFX_KEY, (value) ? 1 : 0); }
    }

    public static float MusicVolume
    {
        get { return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1);
        }
        set{ PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value); }
    }

    public static float SfxVolume
    {
        get { return PlayerPrefs.GetFloat(SFX_VOLUME_KEY, 1);
        }
        set{ PlayerPrefs.SetFloat(SFX_VOLUME_KEY, value); }
    }
    
    public static bool UseWipCms {
        get {
            return false;
        }
        set {
            PlayerPrefs.SetInt(USE_WIP_CMS_KEY, (value) ? 1 : 0);
        }
    }

    public static bool ShowPerformance
    {
        get { return PlayerPrefs.GetInt("ShowPerformance", 0) == 1; }
        set {
            PlayerPrefs.SetInt("ShowPerformance", (value) ? 1 : 0);
            Logger.Info("ShowPerformance = " + ShowPerformance);
        }
    }

    public static SocialStatus GooglePlayStatus
    {
        get 
        { 
            if(!ConfigUtils.Resolve(Config.Shared.feature.googlePlayLoginAndroid, false))
                return SocialStatus.LoginDisabled;
            return (SocialStatus)PlayerPrefs.GetInt("SocialStatus_GooglePlay", (int)SocialStatus.Unknown); 
        }
        set 
        { 
            if (value != GooglePlayStatus) 
            {
                AuthLoginBy = LoginBy.UNKNOWN;
                PlayerPrefs.SetInt("SocialStatus_GooglePlay", (int)value);
            }
            Logger.Info("social", "SocialStatus_GooglePlay = " + GooglePlayStatus);
        }
    }

    public static SocialStatus GameCenterStatus
    {
        get { return (SocialStatus)PlayerPrefs.GetInt("SocialStatus_GameCenter", (int)SocialStatus.LoginDisabled); }
        set 
        { 
            if (value != GameCenterStatus) 
            {
                AuthLoginBy = LoginBy.UNKNOWN;
                PlayerPrefs.SetInt("SocialStatus_GameCenter", (int)value);
            }
            Logger.InfoCh("social", "SocialStatus_GameCenter = " + GameCenterStatus);
        }
    }

    public static SocialStatus FacebookStatus
    {
        get 
        { 
			if(!ConfigUtils.Resolve(Config.Shared.feature.facebookLoginAndroid, false))
                return SocialStatus.LoginDisabled;
			return (SocialStatus)PlayerPrefs.GetInt("SocialStatus_Facebook", (int)SocialStatus.LoginDisabled); 
		}
        set 
        { 
            if (value != FacebookStatus) 
            {
                AuthLoginBy = LoginBy.UNKNOWN;
                PlayerPrefs.SetInt("SocialStatus_Facebook", (int)value);
            }
            Logger.InfoCh("social", "SocialStatus_Facebook = " + FacebookStatus);
        }
    }

    public static LoginBy AuthLoginBy
    {
        get { return (LoginBy)EnvironmentPrefs.GetInt("AuthLoginBy", (int)LoginBy.GAMECENTER); }
        set 
        { 
            EnvironmentPrefs.SetInt("AuthLoginBy", (int)value);
            Logger.InfoCh("social", "AuthLoginBy = " + AuthLoginBy);
        }
    }
    public static bool DebugTimelines {
        get { return PlayerPrefs.GetInt("DebugTimelines", 0) == 1; }
        set { PlayerPrefs.SetInt("DebugTimelines",(value)?1:0); }
    }

    public static bool DecepticonCanvas {
        get { return PlayerPrefs.GetInt(DECEPTICON_CANVAS_KEY, 0) > 0; }
        set { PlayerPrefs.SetInt(DECEPTICON_CANVAS_KEY, (value) ? 1 : 0); }
    }

    public static bool DebugAllowed {
        get { return PlayerPrefs.GetInt(DEBUG_ALLOWED_KEY, 1) > 0; }
        set { PlayerPrefs.SetInt(DEBUG_ALLOWED_KEY, (value) ? 1 : 0); }
    }

    public static bool WasPreviousSuccessfulLoadSameVersion() {
        string key = PREVIOUS_SUCCESSFUL_LOAD_VERSION;
        string previousVersion = PlayerPrefs.GetString(key,"no-version-0.20.0.8935");
        return previousVersion == "0.20.0.8935";
    }

    public static void MarkSuccessfulLoadVersion() {
        string key = PREVIOUS_SUCCESSFUL_LOAD_VERSION;
		PlayerPrefs.SetString(key, "0.20.0.8935");
    }

    public static FactionConfig LastFaction
    {
        get { return Config.Shared.GetFactionConfigById(PlayerPrefs.GetString(LAST_FACTION_KEY, null)); }
        set { PlayerPrefs.SetString(LAST_FACTION_KEY, value == null ? null : value.id); }
    }

#endregion

#region Internal implementation

    private const string Use_WIP_Prefabs_KEY = "Use_WIP_Prefabs";
    private const string SAVED_VILLAGE_NAME = "SavedVillageName";
    private const string TROOP_REQUEST_MESSAGE = "TroopRequestMessage";
    private const string EARLY_ACCESS_CODE = "EarlyAccessCode";
    private const string SKIP_TUTORIAL = "TutorialSkip";
    private const string DEV_LOGIN_KEY = "DeveloperLogin";
    private const string OFFLINE_MODE_KEY = "OfflineMode";
    private const string TILE_LOGGER_KEY = "TileLogger";
    private const string DEBUG_SHOP_KEY = "DebugShop";
    private const string DEBUG_TROOPS_KEY = "DebugTroops";
    private const string BACKGROUND_PRELOAD_BUNDLES_KEY = "BackgroundPreloadBundles";
    private const string GODE_MODE_KEY = "GodMode";
	private const string USE_WIP_CMS_KEY = "WIP_CMS";
	private const string LASTLAUNCHED_APP_VERSION = "AppVersion";
    private const string DECEPTICON_CANVAS_KEY = "Decepticon_Canvas";
	private const string DEBUG_ALLOWED_KEY = "DebugAllowed";
	private const string PREVIOUS_SUCCESSFUL_LOAD_VERSION = "PreviousLoadVersion";
    public const string REGISTRATION_TIMESTAMP = "RegistrationTimestamp";

    private const string LANGUAGE = "Language";
    private const string LANGUAGE_CHANGED = "LanguageChanged";
    private const string COUNTRY_KEY = "Country";
    private const string CHAT_NOTIFICATION_BUBBLE = "ChatNotifyBubble";
    private const string SESSION_START_TIMESTAMP = "SessionStartTimestamp";
    private const string SESSION_LAST_SCREEN = "SessionLastScreen";
    private const string MUSIC_KEY = "Music";
    private const string SFX_KEY = "Sfx";
    private const string MUSIC_VOLUME_KEY = "MusicVolume";
    private const string SFX_VOLUME_KEY = "SfxVolume";
    private const string LAST_FACTION_KEY = "LastFaction";

    static string _language;
#endregion

}
