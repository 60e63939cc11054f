using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The game's side of the native notifications plugin. The game asks it to register for push
/// messages and to schedule or clear local notifications; the plugin answers by sending messages
/// to this object's GameObject ("PluginListener"): the push token, and the parameters of a
/// notification the app was opened from. Off a device no plugin answers, and scheduled
/// notifications are only kept.
/// </summary>
public class PluginListener : MonoBehaviour
{
	public class ScheduledNotification
	{
		public DateTime Time;
		public string Title;
		public string Subtitle;
		public string TickerText;
		public NotificationAction DefaultAction;
		public List<NotificationAction> Actions;
	}

	static PluginListener _instance;

	public static PluginListener Instance
	{
		get {
			if (_instance == null) {
				_instance = AppUtils.GetOrCreateStaticGameObject<PluginListener>("PluginListener");
			}
			return _instance;
		}
	}

	public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

	public bool RegisteredForPush { get; private set; }

	public void RegisterForPush()
	{
		if (RegisteredForPush) {
			return;
		}
		RegisteredForPush = true;
		Logger.InfoCh("plugins", "Registering for push notifications");
	}

	public void ClearLocalNotifications()
	{
		Scheduled.Clear();
	}

	/// <summary>
	/// Schedules a local notification at a time given in Unix milliseconds (UTC).
	/// </summary>
	public void ScheduleNotification(long timeInMillis, string title, string subtitle, string image, string tickerText,
		string bigTitle, string bigLargeIcon, string bigImage, NotificationAction defaultAction, IEnumerable<NotificationAction> actions)
	{
		Scheduled.Add(new ScheduledNotification {
			Time = DateUtils.UnixTimeStampToDateTime(timeInMillis),
			Title = title,
			Subtitle = subtitle,
			TickerText = tickerText,
			DefaultAction = defaultAction,
			Actions = actions == null ? new List<NotificationAction>() : new List<NotificationAction>(actions),
		});
	}

	/// <summary>
	/// From the plugin: the token that push messages to this device are addressed to.
	/// </summary>
	void OnPushToken(string token)
	{
		if (!string.IsNullOrEmpty(token)) {
			Analytics.RegisterDeviceToken(token);
		}
	}

	/// <summary>
	/// From the plugin: the app was opened from a notification, whose action parameters come as
	/// "name=value&amp;name=value". App.ProcessStartParams handles them after login.
	/// </summary>
	void OnLaunchedWithParameters(string query)
	{
		if (string.IsNullOrEmpty(query)) {
			return;
		}
		foreach (var pair in query.Split('&')) {
			int eq = pair.IndexOf('=');
			if (eq > 0) {
				App.Instance.StartParams[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
		}
	}
}
