/*
 * Reacts to an alliance league change by queuing a league-changed dialog to show outside battle.
 * Notifications that arrive live also write the new league into the player's alliance, while ones
 * delivered at sync only show the dialog.
 */
using System;
using com.torvinex.wolf.commands;
using UnityEngine;

public class AllianceLeagueChangeNotification : NotificationBase
{
	AllianceLeagueChangeTO changeTo;

	public override void PopulateFromTo(NotificationTO notificationTo)
	{
		base.PopulateFromTo(notificationTo);
		changeTo = notificationTo.allianceLeagueChange;
	}

	protected override void OnAddedLive()
	{
		base.OnAddedLive();
		
		Session.Instance.Queues.QueueNonBattle(ShowDialog);

		if (Profile.Alliance != null)
		{
			// Reads changeTo, so PopulateFromTo must have run first.
			Profile.Alliance.Info.LeagueLevel = changeTo.newLeague;
		}
	}

	protected override void OnAddedAtSync()
	{
		base.OnAddedAtSync();
		Session.Instance.Queues.QueueNonBattle(ShowDialog);
	}

	private void ShowDialog()
	{
		UnityEngine.Object dialogPrefab = ResourceLoader.Instance.Load(Config.UIConfig.leagueChangedDialog);
		if (dialogPrefab)
		{
			LeagueChangedDialog dialog = RootUI.AddDialogPrefab<LeagueChangedDialog>(dialogPrefab);
			if (dialog)
			{
				dialog.Setup(true, changeTo.newLeague, changeTo.previousLeague);
			}
		}
	}
}
