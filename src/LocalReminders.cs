/*
 * Rebuilds the device's pending local notifications from the current user profile and the shared
 * notification config. A caller marks the set stale with Invalidate, and the next Update runs
 * Validate. Validate clears every scheduled notification, then schedules building completion,
 * stone cap, delay and fixed-time reminders in that order. Each scheduler picks a template whose
 * requirement passes, checks the player's notification preferences, and builds localised text
 * through CreateLocalised. It then hands the result to Schdule, which converts the local time to a
 * UTC millisecond timestamp for the plugin.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using com.torvinex.wolf.config;

// Handles scheduling of local reminders (for those who don't have/are not receiving their daily push notifications).
public class LocalReminders : ISessionManaged
{
    /// <summary>
    /// Log channel for the plugin-facing calls ClearAllNotifications and Schdule.
    /// </summary>
    const string CH = "plugins";

    Session session;
    /// <summary>
    /// Set by Invalidate and cleared at the start of Validate, so several invalidations between
    /// updates cause only one rebuild.
    /// </summary>
    bool invalidated;

    public LocalReminders(Session session)
    {
        this.session = session;
    }

    public void Update()
    {
        // Deferring the rebuild to Update folds repeated Invalidate calls into a single
        // clear-and-reschedule pass.
        if (invalidated)
        {
            Validate();
        }
    }

    public void Dispose()
    {
    }

    public void Invalidate()
    {
        Logger.DebugCh("notification", "Invalidate local reminders");
        invalidated = true;
    }

    public void Validate()
    {
        // Cleared before the profile check, so a missing profile drops the pending request instead
        // of retrying it on every Update.
        invalidated = false;

        UserProfile profile = session.Profile;
        if (profile == null)
        {
            // We require a user profile for all these functions
            return;
        }

		com.torvinex.profiler.LoadTimeProfiler.StartDebugRecord("schdulereminders", false);

        // Each pass schedules the full set from scratch, so clearing first keeps a rebuild from
        // adding to what an earlier pass left scheduled.
        ClearAllNotifications();

		// Buildings
		SchduleBuildings(profile);
		
		// Cooldown stuff
		SchduleStone(profile);

		SchduleReminders(profile);

		SchduleTimeReminders(profile);
		
		com.torvinex.profiler.LoadTimeProfiler.EndDebugRecord("schdulereminders", false);
	}

    /// <summary>
    /// Returns false only when all of these hold: the preferences feature is on, the profile has a
    /// world, a disabled list exists, the template names a preference, and that preference is in
    /// the list. Any missing piece lets the notification through.
    /// </summary>
    bool isEnabled(UserProfile profile, NotificationTemplate template)
    {
        if (!ConfigUtils.Resolve(Config.Shared.feature.notificationPrefs, false))
        {
            return true;
        }

        if (profile.World == null)
        {
            return true;
        }
        if (profile.snsPreferenceTO.disabledNotifications == null)
        {
            return true;
        }
        if (template.preference == NotificationPref.NONE)
        {
            return true;
        }

        return !ArrayUtils.Contains(profile.snsPreferenceTO.disabledNotifications, template.preference);
    }

    // Schedules building timer notifications
    void SchduleBuildings(UserProfile profile)
    {
        if (profile.World == null)
        {
            return;
        }

        DateTime now = DateTime.Now;
        // The callback returns true for every building so the scan visits all of them, including
        // ones skipped as already done.
        profile.World.Entities.ForEachTargetableBuilding((building) => // schedule all buildings upgrading/BBing
        {
            if (building.UpgradeTarget != null)
            {
                TimeSpan timeLeft = building.GetTimeRemainingToFinish();
                // Less than one second remaining is treated as done, so nothing is scheduled for
                // an immediate or past finish.
                if (timeLeft.TotalSeconds < 1)
                {
					return true; // finished?
                }

				// Buildings still being built and buildings being upgraded draw from different
				// template groups.
				NotificationGroup notifyGroup = building.BeingBuilt ? NotificationGroup.LocalBBFIsCompleted : NotificationGroup.LocalUpgradeIsCompleted;
				var template = FindRandomForType(notifyGroup);
                if (template != null && isEnabled(profile, template))
                {
					// Fire time is the local clock plus the remaining time; for example, 2 hours
					// 10 minutes left at 14:00 gives 16:10 local.
					DateTime time = now.Add(timeLeft);
					string entityName = EntityConfigUtils.GetName(building.Template);
					var notification = CreateLocalised(template, time, new Dictionary<string, string>() { 
						{ "item", entityName }, 
						{ "level", building.UpgradeTarget.level.ToString() }
					});
					
					Schdule(notification);
				}
			}

            return true; // scan all buildings
        });
    }

    // Schedules stone notifications
	// NB - the notification schduled must be the one at which cap has been reached (if they stop chekcing in for a month, don't schedule one at a month) 
    void SchduleStone(UserProfile profile)
    {
        // The battle cost resource decides which resource counts as stones; with no cost, or a
        // non-positive amount, there is nothing to schedule.
        Resource stone = Config.Shared.battleConfig.battleCost;
        if (stone == null || stone.amount <= 0)
        {
            return;
        }
		
		int startStones = profile.Resources.Get(stone.type);
		int capStones = profile.Resources.GetCap(stone.type, true);
		
		// At or above cap no reminder is scheduled.
		if (startStones < capStones)
		{
        	var template = FindRandomForType(NotificationGroup.LocalStonesFull);
        	if (template != null && isEnabled(profile, template))
        	{
				// Starts from the gap between the recorded stone harvest time and server now; this
				// is negative when that time is in the past.
				TimeSpan timeFromNow = profile.Records.stonesHarvestTime - ServerTime.Instance.GetCurrentTime();
				TimeSpan rechargeTime = new TimeSpan(0, 0, (int)Config.Globals.stoneRechargeTimeSeconds);
				
				int currentStones = startStones;
				// Adds one recharge interval per missing stone. For example, 3 of 5 stones, a
				// harvest time 60 seconds ago and a 600 second recharge give -60 + 2 × 600 = 1140
				// seconds from now.
				while (currentStones < capStones)
				{
					currentStones++;
					timeFromNow = timeFromNow.Add(rechargeTime);
				}
				
				// A non-positive total means the cap should already be reached, so nothing is
				// scheduled.
				if (timeFromNow.TotalSeconds > 0)
				{
					var fullTime = DateTime.Now.Add(timeFromNow);
					var notification = CreateLocalised(template, fullTime, new Dictionary<string, string>() { { "stones", capStones.ToString() } });
					
					// The template id is passed as the analytic value that Schdule attaches to the
					// tap action.
					Schdule(notification, template.id); // analytics... 
				}
			}
		}
	}


    // Reminders with each template picked at random - pick one from each group
    void SchduleReminders(UserProfile profile)
    {
        // Group notifications by schedule time, and pick only one from each
        Dictionary<float, List<NotificationTemplate>> templates = new Dictionary<float, List<NotificationTemplate>>();
        foreach (NotificationTemplate template in Config.Shared.notifications)
        {
            float schdule = template.scheduleMinutes;
            // Only delay reminders with a positive delay and a passing requirement are grouped.
            if (template.type == NotificationGroup.LocalRemindInMins && schdule > 0 && RequirementsMet(template))
            {
                if (templates.ContainsKey(schdule))
                {
                    templates[schdule].Add(template);
                }
                else
                {
					templates[schdule] = new List<NotificationTemplate>() { template };
				}
            }
        }

        // Schedule
        foreach (List<NotificationTemplate> set in templates.Values)
        {
            // Picks uniformly within each group. With three templates at 1440 minutes and one at
            // 4320, two notifications are scheduled, the first chosen among three.
            NotificationTemplate template = set[UnityEngine.Random.Range(0, set.Count)];
            var time = DateTime.Now.AddMinutes(template.scheduleMinutes);
            // The preference check comes after the pick, so a disabled pick leaves that delay with
            // no reminder, even if another template in its group is enabled.
            if (isEnabled(profile, template))
            {
                Schdule(CreateLocalised(template, time), template.id);
            }
        }
    }

    /// <summary>
    /// Works like SchduleReminders but is keyed on absolute Unix-second times; it schedules one
    /// random template for each distinct time that is still in the future.
    /// </summary>
    void SchduleTimeReminders(UserProfile profile)
    {
        // Group notifications by time
        Dictionary<long, List<NotificationTemplate>> templates = new Dictionary<long, List<NotificationTemplate>>();
        foreach (NotificationTemplate template in Config.Shared.notifications)
        {
            long time = template.scheduleTime;
            if (template.type == NotificationGroup.LocalRemindAtTime && time > 0 && RequirementsMet(template))
            {
                if (templates.ContainsKey(time))
                {
                    templates[time].Add(template);
                }
                else
                {
					templates[time] = new List<NotificationTemplate>() { template };
				}
            }
        }
		
		// Schedule
		foreach (List<NotificationTemplate> set in templates.Values)
		{
			NotificationTemplate template = set[UnityEngine.Random.Range(0, set.Count)];
			// scheduleTime is read as Unix seconds; times already passed are dropped by the check
			// below.
			var time = DateUtils.UnixTimeStampSecondsToDateTime(template.scheduleTime);
			if (isEnabled(profile, template) && time > DateTime.Now)
			{
				Schdule(CreateLocalised(template, time), template.id);
			}
		}
	}

    /// <summary>
    /// Collects every template of the group whose requirement passes and returns one uniformly at
    /// random. It returns null when none qualify, which callers treat as nothing to schedule.
    /// </summary>
    NotificationTemplate FindRandomForType(NotificationGroup group)
    {
        List<NotificationTemplate> enabledTemplates = new List<NotificationTemplate>();
        foreach (NotificationTemplate template in Config.Shared.notifications)
        {
            if (template.type == group && RequirementsMet(template))
            {
                enabledTemplates.Add(template);
            }
        }
        int numTemplates = enabledTemplates.Count;
        return numTemplates > 0 ? enabledTemplates[UnityEngine.Random.Range(0, numTemplates)] : null;
    }

    bool RequirementsMet(NotificationTemplate template)
    {
        // A template with no requirement passes; otherwise its requirement is built into a
        // predicate and evaluated against the session's requirement context on each call.
        if ((template != null && template.requirement == null) ||
            BasePredicate.Create(template.requirement).Evaluate(session.RequirementContext))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the payload for one notification. Player and alliance names are added to the
    /// substitution map, and a passed-in dictionary is modified in place.
    /// </summary>
    LocalReminderData CreateLocalised(NotificationTemplate template, DateTime time, Dictionary<string, string> lang = null)
    {
		if (lang == null)
		{
			lang = new Dictionary<string, string>();
		}
		
		UserProfile profile = session.Profile;
		// Both keys carry the same name, so templates may use either placeholder.
		lang["player"] = profile.Name;
		lang["playername"] = profile.Name;
		
		// Outside an alliance the alliance key stays unset.
		if (profile.InAlliance)
		{
			lang["alliance"] = profile.Alliance.Name;	
		}

        NotificationAction[] actions = template.actions != null ? template.actions : null;
        NotificationAction defaultAction = template.defaultAction != null ? template.defaultAction : null;

        return new LocalReminderData()
        {
            time = time,
            title = Lang.Tran(template.title, lang),
            subtitle = Lang.Tran(template.subtitle, lang),
            tickerText = Lang.Tran(template.tickerText, lang),
            iosText = Lang.Tran(template.iosText, lang),
            image = ConfigUtils.Resolve(template.image, null),
            bigImage = template.bigImage,
            bigTitle = Lang.Tran(template.bigTitle, lang),
            bigLargeIcon = template.bigLargeIcon,
            actions = actions,
            defaultAction = defaultAction,
        };
    }

    // Cider plugin calls
    void ClearAllNotifications()
    {
        Logger.InfoCh(CH, "Clear all local notifications @ " + DateTime.Now + "  (utc: " + DateTime.UtcNow + ")");
        PluginListener.Instance.ClearLocalNotifications();
    }

    void Schdule(LocalReminderData notification, string analyticValue = null)
    {
        Logger.InfoCh(CH, String.Format("Schedule local notification: @{0}: {1} (utc: {2})", notification.time.ToString(), notification.iosText, notification.time.ToUniversalTime().ToString()));
		
		if (string.IsNullOrEmpty(notification.iosText))
		{
			notification.iosText = notification.tickerText;
		}

        if (!string.IsNullOrEmpty(analyticValue))
        {
            if (notification.defaultAction == null)
            {
                notification.defaultAction = new NotificationAction();
            }

            if (notification.defaultAction.parameters != null)
            {
                NotificationParameter[] newParams = new NotificationParameter[notification.defaultAction.parameters.Length + 1];
                for (int i = 0; i < notification.defaultAction.parameters.Length; i++)
                {
                    newParams[i] = notification.defaultAction.parameters[i];
                }
                newParams[newParams.Length - 1] = new NotificationParameter() { name = "reminderAnalytic", value = analyticValue };
            }
            else
            {
                // With no existing parameters, the analytic value becomes the single
                // reminderAnalytic parameter on the default action, which is created above if
                // absent.
                notification.defaultAction.parameters = new NotificationParameter[]{ new NotificationParameter() {
                    name = "reminderAnalytic",
                    value = analyticValue } };
            }
        }

        // The plugin receives epoch milliseconds of the UTC instant, so the local time is
        // converted first.
        DateTime utc = notification.time.ToUniversalTime();
        long timeInMillis = DateUtils.DateTimeToUnixMSTimestamp(utc);

        PluginListener.Instance.ScheduleNotification(timeInMillis, notification.title, notification.subtitle, notification.image, notification.tickerText, notification.bigTitle, notification.bigLargeIcon, notification.bigImage, notification.defaultAction, notification.actions);
    }
}

/// <summary>
/// Plain carrier for one notification's localised fields and fire time, passed from CreateLocalised
/// to Schdule.
/// </summary>
public class LocalReminderData
{
    public string title;
    public string subtitle;
    public string tickerText;
    public string iosText;
    public string image;
    public string bigImage;
    public string bigTitle;
    public string bigLargeIcon;
    /// <summary>
    /// Local fire time; Schdule converts it to UTC before passing it on.
    /// </summary>
    public DateTime time;
    public IEnumerable<NotificationAction> actions;
    public NotificationAction defaultAction;
}
