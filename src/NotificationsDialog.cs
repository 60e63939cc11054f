/*
 * Lets the player switch five notification kinds on or off with two-tab toggles, where tab 1 means
 * enabled and tab 0 disabled. Start reads the profile's disabled list and sets each toggle; Close
 * rebuilds the list from the toggles, logs one analytics event per preference that changed, and
 * only when something changed writes a copy back to the profile and sends it. The
 * notification-preference feature flag picks which of two objects is shown.
 */
using UnityEngine;
using System.Linq;
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class NotificationsDialog : MonoBehaviour
{
    [SerializeField]
    private GameObject enabledFeature;
    [SerializeField]
    private GameObject disabledFeature;

    [SerializeField]
    private SATabbedUI buildingsToggle;
    [SerializeField]
    private SATabbedUI stonesToggle;
    [SerializeField]
    private SATabbedUI promotionsToggle;
    [SerializeField]
    private SATabbedUI defencesToggle;
    [SerializeField]
    private SATabbedUI alliancesToggle;
    /// <summary>
    /// Disabled preferences as read in Start; Close replaces this with the list rebuilt from the
    /// toggles.
    /// </summary>
    private NotificationPref[] disabledNotifications;

    /// <summary>
    /// Set only at the end of Start, so Close does nothing before the disabled list has been read.
    /// </summary>
    private bool initialized = false;

    public static NotificationsDialog Show()
    {
        UnityEngine.GameObject template = (UnityEngine.GameObject)ResourceLoader.Instance.Load(Config.Shared.uiConfig.notificationsDialog);
        return RootUI.AddDialogPrefab(template).GetComponent<NotificationsDialog>();
    }

    void Start()
    {
        GameObjectUtils.SetActiveIfExists(enabledFeature, Config.Shared.feature.notificationPrefs.Resolve(false));
        GameObjectUtils.SetActiveIfExists(disabledFeature, !Config.Shared.feature.notificationPrefs.Resolve(false));

        disabledNotifications = Session.Instance.Profile.snsPreferenceTO.disabledNotifications;

        if(buildingsToggle != null)
        {
            // A preference missing from the disabled list counts as enabled and selects tab 1.
            buildingsToggle.SetActiveTab(isEnabled(NotificationPref.BuildingNotification) ? 1 : 0);
        }
        if(stonesToggle != null)
        {
            stonesToggle.SetActiveTab(isEnabled(NotificationPref.StonesNotification) ? 1 : 0);
        }
        if(promotionsToggle != null)
        {
            promotionsToggle.SetActiveTab(isEnabled(NotificationPref.PromotionNotification) ? 1 : 0);
        }
        if(defencesToggle != null)
        {
            defencesToggle.SetActiveTab(isEnabled(NotificationPref.DefenceNotification) ? 1 : 0);
        }
        if(alliancesToggle != null)
        {
            alliancesToggle.SetActiveTab(isEnabled(NotificationPref.AllianceNotification) ? 1 : 0);
        }

        initialized = true;
    }

    private bool isEnabled(NotificationPref pref)
    {
        return !ArrayUtils.Contains(disabledNotifications, pref);
    }
    
    public void Close()
    {
        if(!initialized)
        {
            return; // If player is close dialog very soon, just ignore it.
        }
        bool prefsChanged = false;
        // The old list is copied into a set before being replaced, so additions and removals can
        // be found afterwards; duplicates collapse.
        HashSet<NotificationPref> beforePrefs = new HashSet<NotificationPref>();
        foreach(NotificationPref pref in disabledNotifications)
        {
            beforePrefs.Add(pref);
        }
        List<NotificationPref> prefs = new List<NotificationPref>();
        // Tab 0 means disabled. An unassigned toggle adds nothing, so its preference ends up
        // treated as enabled.
        if(buildingsToggle != null && buildingsToggle.ActiveTabIndex == 0)
        {
            prefs.Add(NotificationPref.BuildingNotification);
        }
        if(stonesToggle != null && stonesToggle.ActiveTabIndex == 0)
        {
            prefs.Add(NotificationPref.StonesNotification);
        }
        if(promotionsToggle != null && promotionsToggle.ActiveTabIndex == 0)
        {
            prefs.Add(NotificationPref.PromotionNotification);
        }
        if(defencesToggle != null && defencesToggle.ActiveTabIndex == 0)
        {
            prefs.Add(NotificationPref.DefenceNotification);
        }
        if(alliancesToggle != null && alliancesToggle.ActiveTabIndex == 0)
        {
            prefs.Add(NotificationPref.AllianceNotification);
        }
        
        disabledNotifications = prefs.ToArray();

        // Newly disabled preferences log quantity 0, and newly enabled ones in the next loop log
        // quantity 1.
        foreach(NotificationPref pref in disabledNotifications)
        {
            if(!beforePrefs.Contains(pref))
            {
                Analytics.TrackEvent("notification.prefchanged", new Dictionary<string, string>() { { "app_funnel_page", "notification_settings" }, { "ig_item", pref.ToString() }, { "ig_item_quantity", "0" } });
                prefsChanged = true;
            }
        }
        foreach(NotificationPref pref in beforePrefs)
        {
            if(!ArrayUtils.Contains(disabledNotifications, pref))
            {
                Analytics.TrackEvent("notification.prefchanged", new Dictionary<string, string>() { { "app_funnel_page", "notification_settings" }, { "ig_item", pref.ToString() }, { "ig_item_quantity", "1" } });
                prefsChanged = true;
            }
        }

        // Nothing is sent when the disabled set is unchanged, e.g. a toggle switched off and back
        // on before closing; otherwise the profile gets a new array copy.
        if(prefsChanged)
        {
            Session.Instance.Profile.snsPreferenceTO.disabledNotifications = disabledNotifications.ToArray();
            Session.Instance.Profile.SendDisabledNotifications();
        }
    }
}
