/*
 * Collects gameplay analytics events as string dictionaries, adds player, resource and device
 * parameters to them, and passes them to an AnalyticsSdks wrapper. It also offers separate helpers
 * for Facebook app events. Static entry points all go through one lazily created MonoBehaviour
 * instance from GetInstance. StartSession is the only caller of EnsureInit shown here, and
 * EnsureInit is what initialises the SDK wrapper, starts the loop that flushes queued events every
 * ten seconds, and pushes user properties, so it only takes effect once a profile with a Clide
 * exists. Every tracked event passes through DoTrackEvent. That method adds the standard params,
 * maps buy, skip, deploy and IAP consume events onto SDK purchase calls, and forwards the named
 * event. It then may send user properties, at most once every five minutes. Unity lifecycle
 * callbacks forward pause, resume and quit to the SDK wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Facebook.Unity;
using JsonFx.Json;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    /// <summary>
    /// Seconds between flushes in SendLoop_Coroutine. Frame time is summed and compared with a
    /// strict greater-than, so a flush happens on the first frame after more than ten seconds have
    /// built up.
    /// </summary>
    private const int POSTING_INTERVAL_SECS = 10;
    /// <summary>
    /// Minimum gap between user-property updates from SendUserProperties. Events that arrive sooner
    /// still go out, but they send no user properties.
    /// </summary>
    private const int USER_PROPS_INTERVAL_MINS = 5;

    /// <summary>
    /// String values for the IG_TRAFFIC_SOURCE parameter.
    /// </summary>
    public static class TrafficSource
    {
        public const string SHOP = "shop";
        public const string HUD_BUTTON = "hud_button";
        public const string AUTOMATIC = "automatic";
    }

    /// <summary>
    /// Event names passed as eventName to TrackEvent. DoTrackEvent checks only IG_BUY, IG_SKIP,
    /// PVP_DEPLOY and IAP_CONSUME to report purchases; every other name is forwarded as a named
    /// event only. PERFORMANCE_TRACK_PREFIX is the common start of the two performance names after
    /// it. The FACEBOOK_* values use a capitalised style with no dots, unlike the rest.
    /// </summary>
    public class Events
    {
        public const string IG_BUY = "ig.buy";
        public const string IG_COMPLETE = "ig.complete";
        public const string IG_COLLECT = "ig.collect";
        public const string IG_SKIP = "ig.skip";
        public const string IG_QUEST_PROGRESS = "ig.quest.progress";
        public const string IG_QUEST_COMPLETE = "ig.quest.complete";
        public const string IG_QUEST_COLLECT = "ig.quest.collect";
        public const string IG_INSUFFICIENT = "ig.insufficient";
        public const string NAME_CHANGED = "name.changed";
        public const string NOTIFICATION_CHANGED = "notification.prefchanged";
        public const string TEXT_INPUT_VALIDCHECK = "text.input.validcheck";
        public const string TEXT_INPUT_START = "text.input.start";
        public const string TEXT_INPUT_FINISH = "text.input.finish";
        public const string TEXT_INPUT_FOCUS = "text.input.focus";
        public const string TEXT_INPUT_BLUR = "text.input.blur";
        public const string TEXT_INPUT_FINISH_STAT = "text.input.finish.stat";
        public const string TEXT_INPUT_CHANGE = "text.input.changed";
        public const string CHAT_SEND = "chat_send";
        public const string PVP_START = "pvp.start";
        public const string PVP_LOST = "pvp.lost";
        public const string PVP_VICTORY = "pvp.victory";
        public const string PVP_RETREAT = "pvp.retreat";
        public const string PVP_DEPLOY = "pvp.deploy";
        public const string PVP_TROOP_SELECT = "pvp.troop.select";
        public const string PVP_TITAN_SELECT = "pvp.titan.select";
        public const string BOOST_USE = "boost.use";
        public const string PVE_LOST = "pve.lost";
        public const string PVE_VICTORY = "pve.victory";
        public const string PVE_RETREAT = "pve.retreat";
        public const string PVE_DEPLOY = "pve.deploy";
        public const string PVE_START = "pve.start";
        public const string TIMELINE_BUNDLE_VIEW = "bundle.view";
        public const string TIMELINE_BUNDLE_START = "bundle.start";
        public const string TIMELINE_BUNDLE_FINISH = "bundle.finish";
        public const string TIMELINE_BUNDLE_CLICK = "bundle.click";
        public const string ASSET_BUNDLE_START = "assetbundle.start";
        public const string ASSET_BUNDLE_FINISH = "assetbundle.end";
        public const string ASSET_BUNDLE_ERROR = "assetbundle.incomplete";
        public const string ASSET_BUNDLE_CACHE_CLEARED = "assetbundle.cacheclear";
        public const string EDIT_START = "edit.start";
        public const string EDIT_MULTISTART = "edit.multistart";
        public const string APP_VIEW = "app.view";
        public const string APP_START = "app.start";
        public const string APP_TOOLTIP = "app.tooltip";
        public const string APP_DIALOG_CLOSE = "app.dialog.close";
        public const string PERFORMANCE_TRACK_PREFIX = "performance.track.";
        public const string PERFORMANCE_TRACK_FPS = "performance.track.fps";
        public const string PERFORMANCE_TRACK_BOOTTIME = "performance.track.boottime";
        public const string EARLY_ACCESS_CODE_VIEW = "accesscode.view";
        public const string EARLY_ACCESS_CODE_ATTEMPT = "accesscode.attempt";
        public const string EARLY_ACCESS_CODE_FAIL = "accesscode.fail";
        public const string CONTEST_DECLARE = "contest.declare";
        public const string CONTEST_START = "contest.start";
        public const string CONTEST_STATE_CHANGE = "contest.state.change";
        public const string CONTEST_END = "contest.end";
        public const string TUTORIAL_SWITCH = "tutorial.switch";
        public const string TUTORIAL_ACTION = "tutorialgroup.action";
        public const string ALLIANCE_DONATE = "alliance.project.progress";
        public const string ALLIANCE_JOIN = "alliance.join";
        public const string ALLIANCE_CREATE = "alliance.create";
        public const string ALLIANCE_LEAVE = "alliance.leave";
        public const string ALLIANCE_PROJECT_COMPLETE = "alliance.project.complete";
        public const string ALLIANCE_ROLE_UPDATE = "alliance.role.update";
        public const string ALLIANCE_KICK = "alliance.kick";
        public const string FORCE_UPGRADE = "forceupgrade";
        public const string GC_LOGIN = "gamecenter.login";
        public const string IAP_BUY = "iap.buy";
        public const string IAP_CONSUME = "iap.consume";
        public const string COMMS_DISCONNECT = "comms.disconnect";
        public const string USER_FINGERPRINT_EVENT = "user_fingerprint";
        public const string RECEIVE_REWARD_EVENT = "reward.receive";
        public const string PROMO_CODE_SUCCESS = "promocode.success";
        public const string PROMO_CODE_FAIL = "promocode.fail";
        public const string APP_CRASH = "app.crash";
        public const string FACEBOOK_CREATED_KINGDOM = "CreatedAlliance";
        public const string FACEBOOK_JOINED_KINGDOM = "JoinedAlliance";
        public const string FACEBOOK_FIRST_PAYMENT = "FirstPayment";
        public const string FACEBOOK_PLAYER_LEVEL_PREFIX = "PlayerLevel";
        public const string FACEBOOK_CASTLE_LEVEL_PREFIX = "HeadquarterLevel";
        public const string EXPIRE_DISPATCH_MISSION = "dispatch.expire";
        public const string SKIP_FINISH_DISPATCH_MISSION = "dispatch.skipfinish";
        public const string FINISH_DISPATCH_MISSION = "dispatch.finish";
        public const string DECLINE_DISPATCH_MISSION = "dispatch.decline";
        public const string CANCEL_DISPATCH_MISSION = "dispatch.cancel";
        public const string START_DISPATCH_MISSION = "dispatch.start";
        public const string PAY_TO_SKIP_MISSION_SLOT_COOLDOWN = "dispatch.skipcooldown";
        public const string TROOP_GAIN_XP = "troop.xp.gain";
        public const string TROOP_LEVEL_UP = "troop.level.up";
        public const string PLAYER_LEVEL_UP = "player.levelup";
        public const string TROOP_ABILITY_LEVEL_UP = "troop.ability.level.up";
        public const string TROOPS_AVAILABLE = "troops.available";
    }

    /// <summary>
    /// Keys for event parameter dictionaries. Some keys share one string value: PV_CONTEST_NODE and
    /// PV_CONTEST_SEQUENCE, ASSET_BUNDLE_TIME_TAKEN and PERF_TIMING, and DISPATCH_MISSION_TROOPS
    /// and TROOPS_AVAILABLE_TROOPS. Setting either key of such a pair writes the same dictionary
    /// entry.
    /// </summary>
    public class Params
    {
        public const string TRANS_ID = "transaction_id";

        public const string IG_ITEM = "ig_item";
        public const string IG_ITEM_GROUP = "ig_item_group";
        public const string IG_CURRENCY_TYPE_SPEND = "ig_currency_type_spend";
        public const string IG_CURRENCY_QUANTITY_SPEND = "ig_currency_quantity_spend";
        public const string IG_ITEM_QUANTITY = "ig_item_quantity";
        public const string IG_ITEM_CURRENCY_TYPE = "ig_item_currency_type";
        public const string IG_PROGRESS = "ig_progress";
        public const string CASTLE_LEVEL = "hq_level";
        public const string PLAYER_LEVEL = "player_level";
        public const string OFFENSIVE_SCORE = "offensive_score";
        public const string DEFENSIVE_SCORE = "defensive_score";
        public const string PLAYER_HONOUR = "player_honor";
        public const string PLAYER_NAME = "player_name";
        public const string PLAYER_ROLE = "player_role";
        public const string PLAYER_FACTION = "player_faction";
        public const string PLAYER_AB_GROUP1 = "player_ab_group1";
        public const string PLAYER_AB_GROUP2 = "player_ab_group2";
        public const string PLAYER_AB_GROUP3 = "player_ab_group3";
        public const string PLAYER_AB_GROUP4 = "player_ab_group4";
        public const string PLAYER_AB_NAME1 = "player_ab_name1";
        public const string PLAYER_AB_NAME2 = "player_ab_name2";
        public const string PLAYER_AB_NAME3 = "player_ab_name3";
        public const string PLAYER_AB_NAME4 = "player_ab_name4";
        public const string PLAYER_TUTORIAL_GROUP = "player_ab_tutorial";
        /// <summary>
        /// Several constant names differ from the strings they hold. Only the string values reach
        /// the SDK, so renaming a constant changes nothing in the reports, while editing a string
        /// changes the reported key.
        /// </summary>
        public const string IG_GOLD_BALANCE = "ig_energon_balance";
        public const string IG_PREMIUM_BALANCE = "ig_cyber_coin_balance";
        public const string IG_PLATINUM_BALANCE = "ig_ore_13_balance";
        public const string IG_ONYX_BALANCE = "ig_loyalty_balance";
        public const string IG_TOKEN_BALANCE = "ig_fuel_cell_balance";
        public const string IG_BUILDERS_AVAILABLE = "ig_builders_available";
        public const string IG_ALLOY_BALANCE = "ig_alloy_balance";
        public const string IG_SPARK_BALANCE = "ig_spark_balance";
        public const string IG_TIME_TAKEN = "ig_time_taken";
        public const string IG_TRAFFIC_SOURCE = "ig_traffic_source";
        public const string IG_GOLD_CAP = "ig_energon_cap";
        public const string IG_ALLOY_CAP = "ig_alloy_cap";
        public const string IG_SPARK_CAP = "ig_spark_cap";

        /// <summary>
        /// DoTrackEvent reads IAP_SKU and IAP_USD_CENTS for IAP_CONSUME events. The cents value
        /// must parse with Convert.ToInt32, or the event throws before it is sent.
        /// </summary>
        public const string IAP_BUNDLE_ID = "iap_bundle";
        public const string IAP_SKU = "iap_sku";
        public const string IAP_TIMELINE_ID = "iap_timeline";
        public const string IAP_USD_CENTS = "iap_usd_cents";
        public const string IAP_LOCAL_PAID = "iap_local_paid";
        public const string IAP_LOCAL_CURRENCY = "iap_local_currency";

        public const string APP_INSTALL_TS = "app_install_ts";
        public const string APP_VERSION = "app_version";
        public const string DVCE_TYPE = "dvce_type";
        public const string DVCE_PLATFORM = "dvce_platform";
        public const string DVCE_OS = "dvce_os";
        public const string DVCE_ID1 = "dvce_unity_id"; // device advertising ID
        public const string DVCE_LOCALE = "dvce_locale";
        public const string DVCE_MAX_TEXTURE = "dvce_max_texture";
        public const string DVCE_SHADER_LEVEL = "dvce_shader_level";
        public const string DVCE_SYS_MEM = "dvce_system_memory";
        public const string DVCE_GRAPHICS_MEM = "dvce_graphics_memory";
        public const string DVCE_LANG = "dvce_language";
        public const string DVCE_UTC_OFFSET = "dvce_utc_offset_hours";
        public const string DVCE_ANDROID_ID = "dvce_android_id";
        public const string DVCE_ANDROID_AD_ID = "dvce_adid";
        public const string DVCE_IDFA = "dvce_idfa";
        public const string DVCE_KOCHAVA_ID = "dvce_kochava_id";

        public const string PV_SEQUENCE = "pv_node";
        public const string PV_BATTLEZONE = "pv_battlezone";
        public const string PV_BATTLE_DURATION = "pv_battle_duration";
        public const string PV_DEFENDER_TROOPS = "defender_troops";
        public const string PV_DEFENDER_ID = "pv_defender_id";
        public const string PV_DEFENDER_POWER = "pv_defender_power";
        public const string PV_DEFENDER_EFF_POWER = "pv_defender_eff_power";
        public const string PV_DEFENDER_SCORE = "pv_defender_score";
        public const string PV_DEFENDER_ROLE = "pv_defender_role";
        public const string PV_DEFENDER_RATING = "pv_defender_rating";
        public const string PV_ATTACK_RATING = "pv_attack_rating";
        public const string PV_ATTACK_POWER = "pv_attack_power";
        public const string PV_ATTACK_EFF_POWER = "pv_attack_eff_power";
        public const string PV_ATTACK_SCORE = "pv_attack_score";
        public const string PV_ATTACK_EFF_SCORE = "pv_attack_eff_score";
        public const string PV_ATTACK_DEFENSIVE_POWER = "pv_attack_defensive_power";
        public const string PV_ATTACK_DEFENSIVE_RATING = "pv_attack_defensive_rating";
        public const string PV_ATTACK_DEFENSIVE_SCORE = "pv_attack_defensive_score";
        public const string PV_DIFFICULTY = "pv_power_mapping";
        public const string PV_DESIRED_DIFFICULTY = "pv_desired_difficulty";
        public const string PV_POWER = "pv_power";
        public const string PV_DEFENDER_ALLIANCE_ID = "pv_defender_alliance_id";
        public const string PV_DEFENDER_CASTLE_LEVEL = "pv_defender_hq_level";
        public const string PV_DAMAGE = "pv_damage";
        public const string PV_CASTLE_DESTROY = "pv_hq_destroy";
        public const string PV_TITAN = "pv_titan";
        public const string PV_HONOUR_CHANGE = "pv_honor_change";
        public const string PV_GHOST = "pv_ghost";
        public const string PV_QUEUE = "pv_queue";
        public const string PV_CONTEST_SEQUENCE = "pv_contest_sequence";
        public const string PV_DEFENDER_HONOUR = "pv_defender_honor";

        public const string APP_FUNNEL_PAGE = "app_funnel_page";
        public const string PERF_TIMING = "prf_timing";
        public const string PERF_HEAP_USED = "prf_heap_used";
        public const string PERF_TOTAL_RESERVED = "prf_total_reserved";
        public const string PERF_MONO_HEAP_USED = "prf_mono_heap_used";
        public const string PERF_MONO_HEAP_SIZE = "prf_mono_heap_size";
        public const string CMS_VERSION = "cms_version";

        public const string PV_CONTEST = "pv_contest";
        public const string PV_CONTEST_TYPE = "pv_contest_type";
        public const string PV_CONTEST_PHASE = "pv_contest_phase";
        public const string PV_CONTEST_START_TIME = "pv_contest_start_ts";
        public const string PV_CONTEST_END_TIME = "pv_contest_end_ts";
        public const string PV_CONTEST_NODE = "pv_contest_sequence";
        public const string PV_CONTEST_SCORE = "pv_contest_score";
        public const string PV_CONTEST_RANK = "pv_contest_rank";
        public const string PV_CONTEST_TOTAL_NODES = "pv_contest_total_nodes";
        public const string PV_CONTEST_TOTAL_PLAYERS = "pv_contest_total_player";
        public const string PV_CONTEST_PHASE_SECONDS_REMAINING = "pv_contest_phase_time_remaining";
        public const string PV_CONTEST_LEAGUE_LEVEL = "pv_league_level";
        public const string PV_CONTEST_LEAGUE_ID = "pv_league_id";

        public const string ALLIANCE_ID = "alliance_id";
        public const string ALLIANCE_LEVEL = "alliance_level";
        public const string ALLIANCE_NAME = "alliance_name";
        public const string ALLIANCE_PROJECT_ID = "alliance_project_id";
        public const string ALLIANCE_PROJECT_DONATION = "alliance_project_donation";
        public const string TARGET_CLIDE = "target_clide";
        public const string TARGET_NEW_ROLE = "target_new_role";
        public const string TARGET_OLD_ROLE = "target_old_role";

        public const string MEMORY_FREED = "prf_memory_freed";

        public const string USER_FINGERPRINT_ADVERTISING_ID_PARAM = "dvce_ifa";
        public const string USER_FINGERPRINT_ADVERTISING_TRACKING_LIMITED_PARAM = "ad_tracking_limited";
        public const string USER_FINGERPRINT_CINTA_PARAM = "cinta";
        public const string USER_FINGERPRINT_CLIDE_PARAM = "clide";
        public const string USER_FINGERPRINT_FACEBOOK_ID_PARAM = "facebook_id";
        public const string USER_FINGERPRINT_GOOGLE_ID_PARAM = "google_id";
        public const string USER_FINGERPRINT_GAME_CENTRE_ID_PARAM = "game_centre_id";
        public const string USER_FINGERPRINT_DEVICE_TOKEN_PARAM = "device_token";

        public const string MATERIAL_FIRE_BALANCE = "fire_balance";
        public const string MATERIAL_ICE_BALANCE = "ice_balance";
        public const string MATERIAL_LIGHTNING_BALANCE = "lightning_balance";
        public const string MATERIAL_NATURE_BALANCE = "nature_balance";
        public const string MATERIAL_DEATH_BALANCE = "death_balance";
        public const string MATERIAL_PURE_BALANCE = "pure_balance";

        public const string PUBLISHER_NAME = "publisher_name";
        public const string SUB_CAMPAIGN = "sub_campaign";

        public const string DISPATCH_MISSION_SLOT_ID = "slot_id";
        public const string DISPATCH_MISSION_SPECIAL = "special_mission";
        public const string DISPATCH_MISSION_MISSION_ID = "mission_id";
        public const string DISPATCH_MISSION_ARCHETYPE_ID = "archetype_id";
        public const string DISPATCH_MISSION_TROOPS = "troops";
        public const string DISPATCH_MISSION_TROOPS_AUTO = "troops_auto";

        public const string TROOPS_AVAILABLE_TROOPS = "troops";

        public const string TIMELINE_TIMELINE_ID = "timeline_timeline_id";
        public const string TIMELINE_STEP_ID = "timeline_step_id";
        public const string TIMELINE_BUNDLE_ID = "timeline_bundle_id";
        public const string TIMELINE_COUNTDOWN_BEFORE = "timeline_countdownbefore";
        public const string TIMELINE_COOLDOWN_AFTER = "timeline_cooldownafter";
        public const string TIMELINE_DURATION = "timeline_duration";

        public const string ASSET_BUNDLE_NAME = "prf_asset_type";
        public const string ASSET_BUNDLE_ALREADY_CACHED = "prf_asset_precached";
        public const string ASSET_BUNDLE_FILE_SIZE = "prf_asset_size";
        public const string ASSET_BUNDLE_TIME_TAKEN = "prf_timing";
        public const string ASSET_BUNDLE_ERROR = "prf_asset_error";
    }

    private const string ANALYTICS_LOG_FILENAME = "analytics.log";

    /// <summary>
    /// The one instance that every static method uses, filled lazily by GetInstance.
    /// </summary>
    static Analytics instance;

    private bool LOG_ANALYTICS;

    /// <summary>
    /// Every event, purchase and lifecycle call goes through this wrapper. It exists as soon as the
    /// component does, but it is only initialised in EnsureInit.
    /// </summary>
    private AnalyticsSdks SDK = new AnalyticsSdks();

    /// <summary>
    /// Result of the Java lookup in GetAndroidId. A null here means "not yet looked up", so a
    /// lookup that returns null is tried again on the next call, while a failure is cached as
    /// "Unknown".
    /// </summary>
    private string cachedAndroidId;

    /// <summary>
    /// Earliest time the next user-property update may go out. Starting at MinValue makes the first
    /// SendUserProperties call send at once.
    /// </summary>
    private DateTime nextUserPropsSendTime = DateTime.MinValue;

    /// <summary>
    /// Tells the SDK wrapper the application is quitting.
    /// </summary>
    public void OnApplicationQuit()
    {
        SDK.ApplicationQuit();
    }

    /// <summary>
    /// Forwards pause and resume to the SDK wrapper. On resume it also reactivates the Facebook
    /// app, but only once the Facebook SDK is initialised.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SDK.ApplicationPaused();
        }
        else
        {
            SDK.ApplicationResumed();
        }

        // Recommended by Unity SDK: Activate when game foregrounded
        if (!pauseStatus && FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Destroying the component also reports a quit to the SDK wrapper, the same call
    /// OnApplicationQuit makes.
    /// </summary>
    public void OnDestroy()
    {
        SDK.ApplicationQuit();

        // Explicitly stop coroutines so they cannot accidentally restart
        StopAllCoroutines();
    }

    /// <summary>
    /// Finds or creates the component on a static game object named "Analytics" and caches it.
    /// Unity's overloaded null check is also true for a destroyed object, so a destroyed instance
    /// is replaced on the next call.
    /// </summary>
    static Analytics GetInstance()
    {
        if (instance == null)
            instance = AppUtils.GetOrCreateStaticGameObject<Analytics>("Analytics");
        return instance;
    }

    /// <summary>
    /// Wraps the single key and value in a new dictionary, because DoTrackEvent adds standard
    /// params to the dictionary it receives.
    /// </summary>
    public static void TrackEvent(string eventName, string key, string value)
    {
        var instance = GetInstance();
        instance.DoTrackEvent(eventName, new Dictionary<string, string>() { { key, value } });
    }

    /// <summary>
    /// A null argument becomes a fresh empty dictionary. A dictionary passed in by the caller is
    /// changed in place: it gains the standard params.
    /// </summary>
    public static void TrackEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        if (parameters == null)
            parameters = new Dictionary<string, string>();
        var instance = GetInstance();
        instance.DoTrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Uses the indexer, so keys already present are overwritten instead of raising a duplicate-key
    /// error. The UTC offset is fractional hours as a string; for example, a +05:30 zone gives
    /// "5.5".
    /// </summary>
    public static void AddDeviceParams(Dictionary<string, string> parameters)
    {
        parameters[Params.DVCE_TYPE] = WolfDevice.Model;
        parameters[Params.DVCE_PLATFORM] = GetPlatform();
        parameters[Params.DVCE_OS] = GetOS();
        parameters[Params.DVCE_LOCALE] = LocaleKeyMap.GetLocale();
        parameters[Params.DVCE_LANG] = UnityEngine.Application.systemLanguage.ToString();
        parameters[Params.DVCE_ID1] = UniqueDevice.GetAdvertisingId();
        parameters[Params.DVCE_UTC_OFFSET] = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours.ToString();
    }

    /// <summary>
    /// Call this once a session profile exists. EnsureInit does nothing without a profile with a
    /// Clide, and the APP_START event is tracked either way.
    /// </summary>
    public static void StartSession()
    {
        var instance = GetInstance();
        instance.EnsureInit();

        // When we change the app version in the build, update the app install ts as this will
        // be a different app effectivly so a segment of different people who upgrade fast.

        var localVersion = PlayerPrefs.GetString(Params.APP_VERSION);
        // PlayerPrefs.GetString returns an empty string for a missing key. On the first run, or
        // after any change to Config.Version, the stored version is replaced and the install
        // timestamp is reset to the current server time.
        if ((localVersion == null) || (localVersion != Config.Version))
        {
            PlayerPrefs.SetString(Params.APP_VERSION, Config.Version);
            PlayerPrefs.SetString(Params.APP_INSTALL_TS, String.Empty + ServerTime.Instance.GetCurrentTimeLong());
        }

        // Built with a collection initializer, so any duplicate key in this list would throw. The
        // later AddDeviceParams call uses the indexer and cannot clash.
        var parameters = new Dictionary<string, string>
        {
            { Params.APP_VERSION, Config.Version },
            {Params.IG_ITEM, WolfDevice.AndroidDesignName},
            // also map the graphics shader config so we can make decisions on what GFX we offer based on the capabilities of the device
            // https://docs.unity3d.com/ScriptReference/SystemInfo.graphicsShaderLevel.html
            { Params.DVCE_SHADER_LEVEL, UnityEngine.SystemInfo.graphicsShaderLevel.ToString() },
            { Params.DVCE_SYS_MEM, UnityEngine.SystemInfo.systemMemorySize.ToString() },
            { Params.DVCE_GRAPHICS_MEM, UnityEngine.SystemInfo.graphicsMemorySize.ToString() },
        };

        AddDeviceParams(parameters);

        // These keys are added with Add before DoTrackEvent runs. AddStandardParams later tries to
        // Add PLAYER_TUTORIAL_GROUP again; that duplicate-key exception is swallowed inside its
        // acquire helper, so the value set here stays.
        if (Session.Exists && Session.HasProfile)
        {
            var profile = Session.Instance.Profile;
            parameters.Add(Params.PLAYER_TUTORIAL_GROUP, profile.Info.TutorialGroup.ToString());
            parameters.Add(Params.PLAYER_NAME, profile.Name);
            if (profile.Alliance != null)
            {
                parameters.Add(Params.ALLIANCE_NAME, profile.Alliance.Name);
            }
        }   

        int maxTextureSize = WolfDevice.GetMaxTextureSize();
        // WolfDevice.GetMaxTextureSize results of zero or below leave the key out entirely.
        if (maxTextureSize > 0)
        {
            parameters[Params.DVCE_MAX_TEXTURE] = maxTextureSize.ToString();
        }
        // Goes through DoTrackEvent, which also calls SendUserProperties. EnsureInit has just sent
        // them, so within five minutes this second call sends nothing.
        TrackEvent(Events.APP_START, parameters);

        // Fingerprinting is sent only when the shared feature flag resolves to true.
        if (ConfigUtils.Resolve(Config.Shared.feature.userFingerprinting))
        {
            UserFingerPrintingUtils.SendFingerPrint();
        }
    }

    /// <summary>
    /// Returns the string "unknown" if reading SystemInfo.operatingSystem throws.
    /// </summary>
    public static string GetOS()
    {
        try
        {
            return UnityEngine.SystemInfo.operatingSystem;
        }
        catch
        {
            return "unknown";
        }
    }

    /// <summary>
    /// Returns a fixed platform string, whatever the device.
    /// </summary>
    private static string GetPlatform()
    {
        return "android";
    }

    /// <summary>
    /// Runs for as long as the component lives; OnDestroy stops it. It subtracts the interval
    /// instead of resetting the timer, so the leftover carries over. For example, 10.03 seconds
    /// becomes 0.03. If a single frame delta exceeded twenty seconds, the timer would still be
    /// above ten after one subtraction, and the next frame would flush again.
    /// </summary>
    IEnumerator SendLoop_Coroutine()
    {
        float timer = 0;
        while (true)
        {
            timer += UnityEngine.Time.deltaTime;
            if (timer > POSTING_INTERVAL_SECS)
            {
                timer -= POSTING_INTERVAL_SECS;
                SDK.SendQueuedEvents();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Does nothing until the session has a profile with a non-empty Clide. The coroutine is
    /// started by its name as a string, so renaming SendLoop_Coroutine would stop the send loop
    /// without any compile error.
    /// </summary>
    public void EnsureInit()
    {
        // The SDKs are only initialized once we have a profile.
        if (Session.Exists && Session.HasProfile && !string.IsNullOrEmpty(Session.Instance.Profile.Clide))
        {
            SDK.Init(this);
            StartCoroutine("SendLoop_Coroutine");

            // Ensure user properties are sent ASAP
            SendUserProperties();
        }
    }

    /// <summary>
    /// Adds shared player, config and device values to the dictionary in place. Each value is read
    /// lazily inside acquire. A null value is skipped, and any exception is swallowed. That
    /// includes the ArgumentException Add throws for a key that already exists, so a key the caller
    /// set first keeps the caller's value.
    /// </summary>
    public void AddStandardParams(Dictionary<string, string> parameters)
    {
        Action<string, Func<object>> acquire = delegate(string paramName, Func<object> f)
        {
            try
            {
                var rawValue = f.Invoke();
                string stringValue = null;
                if (rawValue != null)
                {
                    stringValue = rawValue.ToString();
                }

                if (stringValue != null)
                    parameters.Add(paramName, stringValue);
            }
            catch (Exception)
            {
                // Ignore exceptions caused by session being unavailable
            }
        };

        // The CMS version and install timestamp are tried even when there is no profile.
        acquire(Params.CMS_VERSION, () => Config.Shared.version);

        acquire(Params.APP_INSTALL_TS, () => PlayerPrefs.GetString(Params.APP_INSTALL_TS));

        // The profile block needs both a profile and a World. Without them, only the CMS version,
        // install timestamp and device IDs are added.
        var profile = Session.Instance.Profile;
        if (profile != null && profile.World != null)
        {
            acquire(Params.PLAYER_TUTORIAL_GROUP, () => profile.Info.TutorialGroup.ToString());

            // The globals are read once here, outside acquire; the A/B fields are then read inside
            // it.
            var globals = Config.GameHandle.Data.globals;
            acquire(Params.PLAYER_AB_GROUP1, () => globals.abTestTrackerGroup1);
            acquire(Params.PLAYER_AB_GROUP2, () => globals.abTestTrackerGroup2);
            acquire(Params.PLAYER_AB_GROUP3, () => globals.abTestTrackerGroup3);
            acquire(Params.PLAYER_AB_GROUP4, () => globals.abTestTrackerGroup4);
            acquire(Params.PLAYER_AB_NAME1, () => globals.abTestTrackerName1);
            acquire(Params.PLAYER_AB_NAME2, () => globals.abTestTrackerName2);
            acquire(Params.PLAYER_AB_NAME3, () => globals.abTestTrackerName3);
            acquire(Params.PLAYER_AB_NAME4, () => globals.abTestTrackerName4);

            acquire(Params.PLAYER_HONOUR, () => profile.Resources.Get(ResourceType.Honour));
            acquire(Params.IG_GOLD_BALANCE, () => profile.Resources.Get(ResourceType.Gold));
            acquire(Params.IG_GOLD_CAP, () => profile.Resources.GetCap(ResourceType.Gold));
            acquire(Params.IG_PREMIUM_BALANCE, () => profile.Resources.Get(ResourceType.Premium));
            acquire(Params.IG_TOKEN_BALANCE, () => profile.Resources.Get(ResourceType.Stones));
            acquire(Params.IG_PLATINUM_BALANCE, () => profile.Resources.Get(ResourceType.Platinum));
            acquire(Params.IG_ONYX_BALANCE, () => profile.Resources.Get(ResourceType.Onyx));
            acquire(Params.CASTLE_LEVEL, () => profile.World.DefensiveOwner.CastleLevel);
            acquire(Params.PLAYER_LEVEL, () => profile.Info.GetLevel());
            // Formatted as free builders over total builders. For example, 3 builders with 1 in
            // use gives "2/3".
            acquire(Params.IG_BUILDERS_AVAILABLE, () => (profile.EntitiesOwner.NumBuilders - profile.EntitiesOwner.NumBuildersInUse) + "/" + profile.EntitiesOwner.NumBuilders);

            acquire(Params.IG_ALLOY_BALANCE, () => profile.Resources.Get(ResourceType.Alloy));
            acquire(Params.IG_ALLOY_CAP, () => profile.Resources.GetCap(ResourceType.Alloy));
            acquire(Params.IG_SPARK_BALANCE, () => profile.Resources.Get(ResourceType.Spark));
            acquire(Params.IG_SPARK_CAP, () => profile.Resources.GetCap(ResourceType.Spark));

            acquire(Params.OFFENSIVE_SCORE, () => profile.Troops.OffensivePower);
            acquire(Params.DEFENSIVE_SCORE, () => profile.Troops.DefensivePower);

            // An empty faction id is still added, because only null values are skipped.
            if (profile.Faction != null)
            {
                string factionId = string.Empty;
                if (profile.Faction.Faction != null)
                {
                    factionId = profile.Faction.Faction.id;
                }

                acquire(Params.PLAYER_FACTION, () => factionId);
            }

            // Alliance id and level are added only when the profile has an alliance. The role is
            // added only when it has an alliance membership.
            if (profile.Alliance != null)
            {
                acquire(Params.ALLIANCE_ID, () => profile.Alliance.Id);
                acquire(Params.ALLIANCE_LEVEL, () => profile.Alliance.Level);

            }

            if (profile.AllianceMembership != null)
            {
                acquire(Params.PLAYER_ROLE, () => profile.AllianceMembership.Role.id);
            }
            
        }

        // Passed as method groups that match Func<object>. The Android ID lookup is cached after
        // its first non-null result.
        acquire(Params.DVCE_ANDROID_ID, GetAndroidId);
        acquire(Params.DVCE_ANDROID_AD_ID, GetAndroidAdId);
        acquire(Params.DVCE_KOCHAVA_ID, GetKochavaId);
    }

    private object GetKochavaId()
    {
        return Kochava.GetKochavaDeviceId();
    }

    private object GetIosIdfa()
    {
        return UserFingerPrintingUtils.GetAdvertisingId();
    }

    /// <summary>
    /// Returns the advertising id from UserFingerPrintingUtils.
    /// </summary>
    private object GetAndroidAdId()
    {
        return UserFingerPrintingUtils.GetAdvertisingId();
    }

    /// <summary>
    /// Reaches Settings.Secure through JNI: the Unity player class, then its current activity, then
    /// that activity's content resolver, and finally getString with the "android_id" key.
    /// </summary>
    private object GetAndroidId()
    {
        if (cachedAndroidId == null)
        {
            try
            {
                // See http://stackoverflow.com/questions/2531542/android-get-device-id
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                var contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");

                var secure = new AndroidJavaClass("android.provider.Settings$Secure");
                cachedAndroidId = secure.CallStatic<string>("getString", contentResolver, "android_id");
            }
            catch (Exception ex)
            {
                Logger.Error(LoggerChannel.AndroidID, "Error getting android_id: " + ex);
                // A failure is logged once and cached as "Unknown", so the JNI call is not retried
                // on every event.
                cachedAndroidId = "Unknown";
            }
        }
        return cachedAndroidId;
    }

    /// <summary>
    /// Central path for every tracked event. The parameter dictionary is changed in place: standard
    /// params are added and never removed.
    /// </summary>
    public void DoTrackEvent(string eventName, Dictionary<string, string> parameters)
    {
        // When the analytics feature is off, the method returns before touching the dictionary or
        // the SDK wrapper.
        if (!GameFeatures.Instance.Features_Analytics)
            return;

        Logger.InfoCh(LoggerChannel.Analytics, "Adding event " + eventName);

        // add standard params
        AddStandardParams(parameters);

        // Missing keys fall back to empty strings or 0. The Convert.ToInt32 calls are not inside
        // any try, so a non-numeric value throws a FormatException and the event is not sent.
        String igItem = string.Empty;
        if (parameters.ContainsKey(Params.IG_ITEM))
            igItem = parameters[Params.IG_ITEM];

        string spentCurrencyType = string.Empty;
        if (parameters.ContainsKey(Params.IG_CURRENCY_TYPE_SPEND))
            spentCurrencyType = parameters[Params.IG_CURRENCY_TYPE_SPEND];

        int spentCurrencyQuantity = 0;
        if (parameters.ContainsKey(Params.IG_CURRENCY_QUANTITY_SPEND))
            spentCurrencyQuantity = Convert.ToInt32(parameters[Params.IG_CURRENCY_QUANTITY_SPEND]);

        int quantity = 0;
        if (parameters.ContainsKey(Params.IG_ITEM_QUANTITY))
            quantity = Convert.ToInt32(parameters[Params.IG_ITEM_QUANTITY]);


        int iapUsdCents = 0;
        if (parameters.ContainsKey(Params.IAP_USD_CENTS))
            iapUsdCents = Convert.ToInt32(parameters[Params.IAP_USD_CENTS]);

        string iapSku = string.Empty;
        if (parameters.ContainsKey(Params.IAP_SKU))
            iapSku = parameters[Params.IAP_SKU];

        // IG_BUY and IG_SKIP report the given item quantity, which is 0 when it is missing.
        // PVP_DEPLOY always reports a quantity of 1.
        if (eventName == Events.IG_BUY || eventName == Events.IG_SKIP)
        {
            SDK.Purchase(igItem, spentCurrencyType, spentCurrencyQuantity, quantity);
        }
        else if (eventName == Events.PVP_DEPLOY)
        {
            SDK.Purchase(igItem, spentCurrencyType, spentCurrencyQuantity, 1);
        }
        else if (eventName == Events.IAP_CONSUME)
        {
            // Both keys are required. For example, iap_usd_cents "499" gives Purchase(sku,
            // "usd_cents", 499, 1) and Iap(1, sku, 4.99, "USD").
            if (parameters.ContainsKey(Params.IAP_SKU) && parameters.ContainsKey(Params.IAP_USD_CENTS))
            {
                SDK.Purchase(iapSku, "usd_cents", Convert.ToInt32(iapUsdCents), 1);
                // Convert cents to dollars for our IAP tracking
                SDK.Iap(1, iapSku, Convert.ToDouble(iapUsdCents) / 100.0, "USD");
            }
            else
            {
                // Logs which of the two keys is missing. The named event below is still sent.
                Logger.ErrorCh(LoggerChannel.Analytics, WolfErrorCodes.AnalyticsMissingIapParams, "iap_sku " + ((parameters.ContainsKey(Params.IAP_SKU)) ? "present" : "missing") + " iap_usd_cents " + ((parameters.ContainsKey(Params.IAP_USD_CENTS)) ? "present" : "missing"));
            }
        }

        // Every event that passes the feature check is sent as a named event, including those
        // already reported as purchases.
        SDK.NamedEvent(eventName, parameters);

        // We want to SEND a version of the user properties whenever we originate an event. This should downsample the check interval
        // for events.
        SendUserProperties();
    }

    /// <summary>
    /// Sends a fresh standard-params snapshot only when the local clock is strictly past the stored
    /// time. The next time is set before sending, so a failure in AddStandardParams or UserUpdate
    /// still holds off retries for five minutes.
    /// </summary>
    public void SendUserProperties()
    {
        if (!GameFeatures.Instance.Features_Analytics)
            return;

        if (DateTime.Now > this.nextUserPropsSendTime)
        {
            this.nextUserPropsSendTime = DateTime.Now.AddMinutes(USER_PROPS_INTERVAL_MINS);

            var parameters = new Dictionary<string, string>();
            AddStandardParams(parameters);
            SDK.UserUpdate(parameters);
        }
    }

    /// <summary>
    /// Passes a push registration token to the SDK wrapper, creating the analytics instance first
    /// if needed.
    /// </summary>
    public static void RegisterDeviceToken(string deviceToken)
    {
        var instance = GetInstance();
        instance.SDK.RegistrationIdReceived(deviceToken);
    }

    /// <summary>
    /// The checks run in order. A chest context returns "chest" whatever its target. A null target
    /// returns an empty string. A building template returns "building". Anything else returns the
    /// runtime type name. A null context passes the chest check and then throws at context.Target.
    /// </summary>
    public static string GetIGGroup(RequirementContext context)
    {
        if (context is ChestRequirementContext)
        {
            return "chest";
        }
        if (context.Target == null)
        {
            return string.Empty;
        }
        if (context.Target is BuildingTemplate)
        {
            return "building";
        }
        return context.Target.GetType().Name;
    }

    /// <summary>
    /// Builds a bracketed, comma-separated list of troop ids from levels that are non-null and have
    /// assignedBuildingId of 1 or more. The flag named first actually means "something already
    /// appended". For example, troop 3 on building 2, troop 5 on building 0 and troop 7 on building
    /// 1 give "[3, 7]". Null or empty input gives "[]".
    /// </summary>
    public static string GetDefenderTroopsStringFromPlayerTO(PlayerTO player)
    {
        StringBuilder defender = new StringBuilder();
        defender.Append("[");

        bool first = false;
        if (player != null && player.troopLevels != null && player.troopLevels.levels != null)
        {
            foreach (var level in player.troopLevels.levels)
            {
                // ignore data such as null if content bundle reload or any bad data in general.
                if (level != null && level.assignedBuildingId >= 1)
                {
                    if (first)
                    {
                        defender.Append(", ");
                    }
                    defender.Append(level.troopId);
                    first = true;
                }
            }
        }

        defender.Append("]");
        return defender.ToString();
    }

    /// <summary>
    /// When Facebook is initialised, converts the parameters to object values and logs the event.
    /// When it is not, this logs an error, or only an info message if comms are mocked. The "R"
    /// format prints valueToSum so it reads back to the same float.
    /// </summary>
    public static void TrackFBEvent(string eventName, Dictionary<string, string> eventParams = null, float? valueToSum = null)
    {
        if (FB.IsInitialized)
        {
            var paramTable = (eventParams == null) ? null : eventParams.ToDictionary(x => x.Key, x => (object)x.Value);
            Logger.InfoCh(LoggerChannel.Analytics, "Facebook LogAppEvent " + eventName + (valueToSum == null ? string.Empty : " valueToSum=" + valueToSum.Value.ToString("R")) + " params=" + JsonWriter.Serialize(eventParams));
            FB.LogAppEvent(eventName, valueToSum, paramTable);
        }
        else if (!DeviceSettings.MockedComms)
        {
            Logger.ErrorCh(LoggerChannel.Analytics, WolfErrorCodes.AnalyticsFailed, "Failed to track Facebook event LogAppEvent " + eventName + (valueToSum == null ? string.Empty : " valueToSum=" + valueToSum.Value.ToString("R")) + " params=" + JsonWriter.Serialize(eventParams));
        }
        else
        {
            Logger.InfoCh(LoggerChannel.Analytics, "Not tracking Facebook event in offline mode LogAppEvent " + eventName + (valueToSum == null ? string.Empty : " valueToSum=" + valueToSum.Value.ToString("R")) + " params=" + JsonWriter.Serialize(eventParams));
        }
    }

    /// <summary>
    /// Same three branches as TrackFBEvent. The currency is always "USD", so amount must already be
    /// in dollars.
    /// </summary>
    public static void TrackFBPurchase(float amount, Dictionary<string, string> eventParams = null)
    {
        if (FB.IsInitialized)
        {
            var paramTable = (eventParams == null) ? null : eventParams.ToDictionary(x => x.Key, x => (object)x.Value);
            Logger.InfoCh(LoggerChannel.Analytics, "Facebook LogPurchase amount=" + amount.ToString("R") + " params=" + JsonWriter.Serialize(eventParams));
            FB.LogPurchase(amount, "USD", paramTable);
        }
        else if (!DeviceSettings.MockedComms)
        {
            Logger.ErrorCh(LoggerChannel.Analytics, WolfErrorCodes.AnalyticsFailed, "Failed to track Facebook event LogPurchase amount=" + amount.ToString("R") + " params=" + JsonWriter.Serialize(eventParams));
        }
        else
        {
            Logger.InfoCh(LoggerChannel.Analytics, "Not tracking Facebook event in offline mode LogPurchase amount=" + amount.ToString("R") + " params=" + JsonWriter.Serialize(eventParams));
        }
    }

    /// <summary>
    /// Sets the static ID override before the Kochava component is added to the analytics object.
    /// AddMissingComponent adds it only if it is absent, so repeated calls do not add a second one.
    /// </summary>
    public static void StartKochava()
    {
        Kochava.ANDROID_ID_OVERRIDE = "YOUR_KOCHAVA_APP_ID";
        Logger.InfoCh(LoggerChannel.Analytics, "Setting Kochava ID Override: YOUR_KOCHAVA_APP_ID");
        var instance = GetInstance();
        NGUITools.AddMissingComponent<Kochava>(instance.gameObject);
    }

    /// <summary>
    /// A null list sends no event. An empty list sends "[]", and null entries are skipped. For
    /// example, templates with ids a and b give "[a, b]".
    /// </summary>
    public static void ReportTroopsAvailable(List<TroopTemplate> troopsAvailable)
    {
        if (troopsAvailable != null)
        {
            // In the following block we want an IG friendly JSON list for "troops available to participate in pvp".
            StringBuilder trps = new StringBuilder();
            trps.Append("[");
            bool started = false;
            foreach (TroopTemplate t in troopsAvailable)
            {
                if (t != null)
                {
                    if (started)
                    {
                        trps.Append(", ");
                    }
                    trps.Append(t.id);
                    started = true;
                }
            }
            trps.Append("]");
            Analytics.TrackEvent(Events.TROOPS_AVAILABLE, Params.TROOPS_AVAILABLE_TROOPS, trps.ToString());
        }
    }

    /// <summary>
    /// A null dictionary is ignored. A null timeline or step just leaves its keys out. Values are
    /// written with the indexer, so keys already present are overwritten, and the step's numeric
    /// fields are sent through ToString.
    /// </summary>
    public static void AddBundleParameters(Dictionary<string, string> parameters, InAppPurchaseTimeline timeLine, InAppPurchaseTimelineStep timeLineStep)
    {
        if (parameters == null)
            return;

        if (timeLine != null)
        {
            parameters[Params.TIMELINE_TIMELINE_ID] = timeLine.id;
        }
        
        if (timeLineStep != null)
        {
            parameters[Params.TIMELINE_STEP_ID] = timeLineStep.id;
            parameters[Params.TIMELINE_BUNDLE_ID] = timeLineStep.bundle_id;
            parameters[Params.TIMELINE_COUNTDOWN_BEFORE] = timeLineStep.countdownBefore.ToString();
            parameters[Params.TIMELINE_COOLDOWN_AFTER] = timeLineStep.cooldownAfter.ToString();
            parameters[Params.TIMELINE_DURATION] = timeLineStep.duration.ToString();
        }        
    }
}
