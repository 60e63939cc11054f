/*
 * Shows the outcome of a war stage between the player's alliance and the current war rival.
 * CreateDialog loads the prefab, stores the stage post for ShowLeaderboard, and fills the date and
 * both kingdom names. It then compares the two alliances' points to set the win or lose icon, a
 * result color, the result text and the score. Each part is filled only when its label and the
 * data it needs exist.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using System.Globalization;

public class WarResultDialog : BaseDialog
{
	[SerializeField] UILabel dateLabel;
	[SerializeField] GameObject winIcon;
	[SerializeField] GameObject loseIcon;
	[SerializeField] UILabel kingdomLabel;
	[SerializeField] UILabel winLoseLabel;
	[SerializeField] UILabel otherKingdomLabel;
	[SerializeField] UILabel scoreLabel;

	WarStagePost warStagePost;

	public static void CreateDialog( WarStagePost warStagePost )
	{
		UnityEngine.Object prefab = Resources.Load( "UI/dialogs/WarResultDialog" );

		if( prefab != null )
		{
			WarResultDialog dialog = RootUI.AddDialogPrefab<WarResultDialog>( prefab );

			if( dialog != null )
			{
				dialog.warStagePost = warStagePost;

				if( dialog.dateLabel != null && warStagePost != null )
					dialog.dateLabel.text = warStagePost.StartTime.ToString( "g", CultureInfo.CurrentCulture );

				if( Session.HasProfile && Session.Instance.Contests != null && Session.Instance.Contests.War != null )
				{
					Alliance myAlliance = Session.Instance.Profile.Alliance;
					Alliance otherAlliance = Session.Instance.Contests.War.GetRivalAlliance();

					if( dialog.kingdomLabel != null && myAlliance != null )
						dialog.kingdomLabel.text = myAlliance.Name;

					if( dialog.otherKingdomLabel != null && otherAlliance != null )
						dialog.otherKingdomLabel.text = otherAlliance.Name;

					if( warStagePost != null && myAlliance != null && otherAlliance != null )
					{
						WarProgressItemTO progress = warStagePost.GetProgressOfAlliance( myAlliance.Id );
						WarProgressItemTO otherProgress = warStagePost.GetProgressOfAlliance( otherAlliance.Id );

						if( progress != null && otherProgress != null )
						{
							// A tie counts as a win for the icon and color but uses the
							// "drew-with" text. For example, 1200 vs 1200 gives "drew-with-caps",
							// 1500 vs 1200 gives "defeated-caps", and 900 vs 1200 gives
							// "defeated-by-caps".
							bool isWinner = progress.points >= otherProgress.points;
							dialog.winIcon.SetActive( isWinner );
							dialog.loseIcon.SetActive( !isWinner );
							Color winColor = isWinner ? new Color( 0.92156863f, 0.64705884f, 0.20784314f ) : new Color( 0.6784314f, 0.14901961f, 0.105882354f );
							string resultKey = ( isWinner ? ( progress.points == otherProgress.points ? "drew-with" : "defeated" ) : "defeated-by" ) + "-caps";
							if( dialog.kingdomLabel != null )
								dialog.kingdomLabel.color = winColor;

							if( dialog.scoreLabel != null )
							{
								dialog.scoreLabel.color = winColor;

								// The result text is set only when scoreLabel also exists, because
								// it is nested inside that check.
								if( dialog.winLoseLabel != null )
									dialog.winLoseLabel.text = Lang.Tran( resultKey );

								// The score is shown as own points first. For example, 1500 and
								// 1200 appear as "1,500 - 1,200".
								dialog.scoreLabel.text = StringUtils.AddCommasToNumber( progress.points ) + " - " + StringUtils.AddCommasToNumber( otherProgress.points );
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the post stored in CreateDialog, so it relies on CreateDialog having set it.
	/// </summary>
	public void ShowLeaderboard()
	{ warStagePost.ShowLeaderboard(); }
}
