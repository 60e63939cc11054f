/*
 * Shows the player that their request to join an alliance is pending and lets them cancel it.
 * Start checks the stored membership request again and, if it is no longer in the Requested state,
 * falls back to the join dialog.
 */
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class WaitingJoinAllianceDialog : BaseDialog
{
	public UILabel descr;

	public void CancelWaitingClicked()
	{
		// After cancelling, the local request is cleared right away rather than waiting for the
		// server, and the join dialog is reopened.
		Close();

		comms.CancelAllianceJoinCommand.Enqueue();
		Session.Instance.Profile.MembershipRequest = null;

		JoinAllianceDialog.Show();
	}

	public static WaitingJoinAllianceDialog Show()
	{
		WaitingJoinAllianceDialog dialog = RootUI.AddDialogPrefab<WaitingJoinAllianceDialog>(
				ResourceLoader.Instance.Load( "UI/dialogs/WaitingJoinAllianceDialog" )
		);
		
		return dialog;
	}
	
	protected override void Start()
	{
		var req = Session.Instance.Profile.MembershipRequest;

		// base.Start runs only on the pending path. On the other path the dialog closes before its
		// normal startup.
		if( req == null || req.status != AllianceMembershipRequestTO.AllianceMembershipStatus.Requested )
		{
			Close();
			JoinAllianceDialog.Show();
		}
		else
		{
			Dialog.Title = Lang.Tran( "waiting-for-approval-title", "Joining Kingdom" );
			Dialog.Desc = string.Empty;
			
			if( descr != null )
				descr.text = Lang.Tran( "waiting-for-approval", new Dictionary<string, string> { { "ALLIANCENAME", req.allianceName } }, "Waiting For [ALLIANCENAME] To Approve Request" );

			base.Start();
		}
	}
}
