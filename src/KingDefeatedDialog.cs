/*
 * Opens the king-defeated dialog for a given opponent and builds a translated description of that
 * opponent. The same text is also posted to alliance chat with the current server time. Continue
 * either hands control to an Ended subscriber or closes the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KingDefeatedDialog : BaseDialog
{
	[SerializeField] UILabel otherPlayerLabel;

	public System.Action Ended;

	public static KingDefeatedDialog CreateDialog( WorldPlayerInfo playerInfo )
	{
		UnityEngine.Object prefab = Resources.Load( "UI/dialogs/KingDefeatedDialog" );
		KingDefeatedDialog dialog = RootUI.AddDialogPrefab<KingDefeatedDialog>( prefab );

		Dictionary<string, string> lang = new Dictionary<string, string>
		{
			{ "name", playerInfo.Name },
			{ "alliance", playerInfo.Alliance.Name }
		};

		string opponentText;
		// When the opponent has a profile, their alliance role (singular, gender-aware) is added
		// and the "role-name-alliance" template is used. Otherwise only the name and alliance are
		// shown.
		if( playerInfo.Profile != null )
		{
			var membership = playerInfo.Profile.AllianceMembership;
			lang[ "role" ] = Lang.Tran( AllianceUtils.GetNameIdSingular( membership.Role, membership.IsFemale ) );

			opponentText = Lang.Tran( "role-name-alliance", lang );
		}
		else
		{
			opponentText = Lang.Tran( "name-alliance", lang );
		}

		dialog.otherPlayerLabel.text = opponentText;

		string kingDefeatedMessage = Lang.Tran( "king-defeated-chat-notification", new Dictionary<string, string>
		{
			{ "player", Session.Instance.Profile.Name },
			{ "opponent", opponentText }
		} );

		// The chat post happens on every CreateDialog call, as soon as the dialog is created.
		ChatNotification.AddToAllianceChat( kingDefeatedMessage, ServerTime.Instance.GetCurrentTime() );

		return dialog;
	}

	/// <summary>
	/// If Ended is subscribed, closing the dialog is left to that subscriber.
	/// </summary>
	public void ContinueClicked()
	{
		if( Ended != null )
			Ended();
		else
			Close();
	}
}
