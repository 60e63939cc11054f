/*
 * Fills the post-war result labels. The winning alliance's id is compared with the player's
 * alliance to choose the win or lost text, and the draw text is used when there is no winner. It
 * then sets the countdown heading from the kingdom league state.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class WarPostPanel : WarWithPointsPanelBase
{
	[SerializeField]
	private UILabel WinLostLabel;

	[SerializeField]
	private UILabel WinnerLabelSub;

	[SerializeField]
	private UILabel endInLabel;

	protected override void Start()
	{
		base.Start();
		string resultText = string.Empty;
		string resultSubText = string.Empty;
		Alliance winningAlliance = Stage.GetWinningAlliance();
		if (winningAlliance != null)
		{
			Alliance myAlliance = Session.Instance.MyAlliance;
			if (myAlliance != null && myAlliance.Id == winningAlliance.Id)
			{
				resultText = Lang.Tran("war-post-win", "winningAlliance", winningAlliance.Name, "EPIC VICTORY!");
				resultSubText = Lang.Tran("war-post-winsub", "You defeated");
			}
			else
			{
				resultText = Lang.Tran("war-post-lost", "winningAlliance", winningAlliance.Name, "LOST");
				resultSubText = Lang.Tran("war-post-lostsub", "You were defeated by");
			}
		}
		else
		{
			resultText = Lang.Tran("war-post-draw", "DRAW");
			resultSubText = string.Empty;
		}
		if (WinLostLabel)
		{
			WinLostLabel.text = resultText;
		}
		if (WinnerLabelSub)
		{
			WinnerLabelSub.text = resultSubText;
		}
		// Without the label or the contests object, the countdown heading stays as it is.
		if (!endInLabel || Session.Instance.Contests == null)
		{
			return;
		}
		if (Session.Instance.Contests.KingdomLeague.IsWaitingActiveOrPost())
		{
			KingdomLeagueStage kingdomLeague = Session.Instance.Contests.KingdomLeague;
			// For example, DayIndex 2 with TotalRounds 5 gives nextDay 4 and "DAY 4 COMMENCES
			// IN:". DayIndex 4 gives 6, which is over 5, so it shows "DAY 5 FINISH IN:".
			int nextDay = kingdomLeague.DayIndex + 2;
			int totalRounds = kingdomLeague.TotalRounds;
			if (nextDay <= totalRounds)
			{
				endInLabel.text = Lang.Tran("kl-postwar", "day", nextDay.ToString(), "DAY [day] COMMENCES IN:");
			}
			else
			{
				endInLabel.text = Lang.Tran("kl-round-finishin", "day", (nextDay - 1).ToString(), "DAY [day] FINISH IN:");
			}
		}
		else
		{
			// Outside a waiting, active or post kingdom league, the heading is the raid cooldown.
			endInLabel.text = Lang.Tran("WarPost_Cooldown", "Post-Raid cooldown:");
		}
	}
}
