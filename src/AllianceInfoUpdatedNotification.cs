using com.torvinex.wolf.commands;
using TorviNex.ComponentBuilding;
using UnityEngine;
using com.torvinex.wolf.model;

public class AllianceInfoUpdatedNotification : NotificationBase
{
	private AllianceTO updatedAlliance;

	public override void PopulateFromTo(NotificationTO notificationTo)
	{
		base.PopulateFromTo(notificationTo);
		updatedAlliance = notificationTo.allianceInfoUpdated;
	}

	protected override void OnAddedLive()
	{
		base.OnAddedLive();
		
		// The update is applied only when it matches the player's current alliance; updates for
		// other alliances are ignored.
		if (Profile.Alliance != null && updatedAlliance != null && Profile.Alliance.Id == updatedAlliance.id)
		{
			// this usually is no-op as profile is already updated when this notification is generated server side.
			Profile.Alliance.PopulateFromTO(updatedAlliance);

			// The alliance message is refreshed only while the alliance chat channel is the active
			// one.
			if (Session.Instance.Chat.ActiveChannel != null && Session.Instance.Chat.ActiveChannel.Scope == ChatTO.Scope.Alliance)
			{
				// dirty. Force update mot whenever a adminss change.
				UserProfile.Current.Records.InsertAllianceMotDIfRequired();
			}
		}
	}
}
