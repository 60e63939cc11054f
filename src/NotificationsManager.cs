using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;

/// <summary>
/// The server's notifications to the player, kept in the order they arrived with the period they
/// arrived in. Live notifications that come in before the login sync has finished are held back:
/// the sync brings them again as missed ones, so they are dropped when the sync lands
/// (FlushPreSyncLiveNotifications). Each notification kept is handed to its handler
/// (NotificationBase), then listeners hear of it.
/// </summary>
public class NotificationsManager
{
	public class Entry
	{
		public NotificationTO Notification;
		public NotificationPeriod Period;
		public DateTime ReceivedAt;
	}

	/// <summary>
	/// Raised for each notification kept, historic ones included.
	/// </summary>
	public event Action<NotificationTO, NotificationPeriod> NotificationAdded;

	readonly List<Entry> entries = new List<Entry>();
	readonly List<NotificationTO> preSyncLive = new List<NotificationTO>();
	bool synced;
	int processing;

	public IList<Entry> Entries
	{
		get { return entries.AsReadOnly(); }
	}

	public void Add(NotificationTO[] notifications, NotificationPeriod period)
	{
		if (notifications == null) {
			return;
		}
		foreach (var notification in notifications) {
			Add(notification, period);
		}
	}

	public void Add(NotificationTO notification, NotificationPeriod period)
	{
		if (notification == null) {
			return;
		}
		if (period == NotificationPeriod.Live && !synced) {
			preSyncLive.Add(notification);
			return;
		}

		entries.Add(new Entry { Notification = notification, Period = period, ReceivedAt = ServerTime.Instance.GetCurrentTime() });
		processing++;
		try {
			NotificationBase handler = NotificationBase.Create(notification);
			if (handler != null) {
				handler.Added(Session.HasProfile ? Session.Instance.Profile : null, period);
			}
			if (NotificationAdded != null) {
				NotificationAdded(notification, period);
			}
		} finally {
			processing--;
		}
	}

	/// <summary>
	/// Drops the live notifications held back until the sync; from now on live ones are kept as
	/// they come.
	/// </summary>
	public void FlushPreSyncLiveNotifications()
	{
		if (preSyncLive.Count > 0) {
			Logger.InfoCh("notification", "Dropping ", preSyncLive.Count, " live notifications from before the sync");
		}
		preSyncLive.Clear();
		synced = true;
	}

	/// <summary>
	/// True while a notification is being handed to the listeners.
	/// </summary>
	public bool IsCurrentlyProcessing()
	{
		return processing > 0;
	}
}
