using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;

/// <summary>
/// The handler of one server notification. The notification's type picks the handler (Create); the
/// handler takes its payload in PopulateFromTo and acts on the player's profile when the
/// notification is added: OnAddedLive for one that arrives while playing, OnAddedAtSync for one
/// missed while away, and OnAddedNonHistoric for both. Historic notifications are kept for the
/// record only.
/// </summary>
public abstract class NotificationBase
{
	static readonly Dictionary<NotificationTO.NotificationType, Func<NotificationBase>> handlers = new Dictionary<NotificationTO.NotificationType, Func<NotificationBase>>
	{
		{ NotificationTO.NotificationType.ShieldChanged, () => new ShieldChangedNotification() },
		{ NotificationTO.NotificationType.SystemMessage, () => new SystemMessageNotification() },
		{ NotificationTO.NotificationType.WarProgress, () => new WarProgressNotification() },
		{ NotificationTO.NotificationType.WarProgressUpdate, () => new WarProgressUpdateNotification() },
		{ NotificationTO.NotificationType.AllianceInfoUpdated, () => new AllianceInfoUpdatedNotification() },
		{ NotificationTO.NotificationType.AllianceLeagueChange, () => new AllianceLeagueChangeNotification() },
		{ NotificationTO.NotificationType.AllianceMembership, () => new AllianceMembershipNotification() },
		{ NotificationTO.NotificationType.Default, () => new DefaultNotification() },
		{ NotificationTO.NotificationType.Reward, () => new RewardNotification() },
	};

	/// <summary>
	/// The notification as the server sent it.
	/// </summary>
	public NotificationTO To { get; private set; }

	/// <summary>
	/// The profile the notification is about.
	/// </summary>
	protected UserProfile Profile { get; private set; }

	/// <summary>
	/// The handler for the notification, with its payload taken; null for a notification of no
	/// known type.
	/// </summary>
	public static NotificationBase Create(NotificationTO notificationTo)
	{
		Func<NotificationBase> make;
		if (notificationTo == null || !handlers.TryGetValue(GetType(notificationTo), out make)) {
			return null;
		}
		NotificationBase notification = make();
		notification.PopulateFromTo(notificationTo);
		return notification;
	}

	/// <summary>
	/// The notification's type; one sent without it is typed by the payload it carries.
	/// </summary>
	static NotificationTO.NotificationType GetType(NotificationTO to)
	{
		if (to.type != NotificationTO.NotificationType.UnknownNotification) {
			return to.type;
		}
		if (to.shieldChanged != null) return NotificationTO.NotificationType.ShieldChanged;
		if (to.systemMessage != null) return NotificationTO.NotificationType.SystemMessage;
		if (to.warProgress != null) return NotificationTO.NotificationType.WarProgress;
		if (to.warProgressUpdate != null) return NotificationTO.NotificationType.WarProgressUpdate;
		if (to.allianceInfoUpdated != null) return NotificationTO.NotificationType.AllianceInfoUpdated;
		if (to.allianceLeagueChange != null) return NotificationTO.NotificationType.AllianceLeagueChange;
		if (to.allianceMembership != null) return NotificationTO.NotificationType.AllianceMembership;
		if (to.defaultNotification != null) return NotificationTO.NotificationType.Default;
		if (to.reward != null) return NotificationTO.NotificationType.Reward;
		return NotificationTO.NotificationType.UnknownNotification;
	}

	public virtual void PopulateFromTo(NotificationTO notificationTo)
	{
		To = notificationTo;
	}

	/// <summary>
	/// Acts on the notification for the profile, as fits the period it arrived in.
	/// </summary>
	public void Added(UserProfile profile, NotificationPeriod period)
	{
		Profile = profile;
		if (profile == null) {
			return;
		}
		switch (period) {
		case NotificationPeriod.Live:
			OnAddedLive();
			break;
		case NotificationPeriod.AtSync:
			OnAddedAtSync();
			break;
		default:
			return;
		}
		OnAddedNonHistoric(period);
	}

	protected virtual void OnAddedLive()
	{
	}

	protected virtual void OnAddedAtSync()
	{
	}

	protected virtual void OnAddedNonHistoric(NotificationPeriod period)
	{
	}
}
