using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Result panel: victory, loss or draw (no winning alliance), plus a countdown caption.
/// </summary>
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
		string text = string.Empty;
		string text2 = string.Empty;
		Alliance winningAlliance = Stage.GetWinningAlliance();
		if (winningAlliance != null)
		{
			Alliance myAlliance = Session.Instance.MyAlliance;
			if (myAlliance != null && myAlliance.Id == winningAlliance.Id)
			{
				text = Lang.Tran("war-post-win", "winningAlliance", winningAlliance.Name, "EPIC VICTORY!");
				text2 = Lang.Tran("war-post-winsub", "You defeated");
			}
			else
			{
				text = Lang.Tran("war-post-lost", "winningAlliance", winningAlliance.Name, "LOST");
				text2 = Lang.Tran("war-post-lostsub", "You were defeated by");
			}
		}
		else
		{
			text = Lang.Tran("war-post-draw", "DRAW");
			text2 = string.Empty;
		}
		if ((bool)WinLostLabel)
		{
			WinLostLabel.text = text;
		}
		if ((bool)WinnerLabelSub)
		{
			WinnerLabelSub.text = text2;
		}
		if (!endInLabel || Session.Instance.Contests == null)
		{
			return;
		}
		if (Session.Instance.Contests.KingdomLeague.IsWaitingActiveOrPost())
		{
			KingdomLeagueStage kingdomLeague = Session.Instance.Contests.KingdomLeague;
			// DayIndex + 2 is the next day shown to players. Example: DayIndex 0 with 3 rounds
			// shows "day 2 commences"; on the last day it shows "finish" with the current day.
			int num = kingdomLeague.DayIndex + 2;
			int totalRounds = kingdomLeague.TotalRounds;
			if (num <= totalRounds)
			{
				endInLabel.text = Lang.Tran("kl-postwar", "day", num.ToString(), "DAY [day] COMMENCES IN:");
			}
			else
			{
				endInLabel.text = Lang.Tran("kl-round-finishin", "day", (num - 1).ToString(), "DAY [day] FINISH IN:");
			}
		}
		else
		{
			endInLabel.text = Lang.Tran("WarPost_Cooldown", "Post-Raid cooldown:");
		}
	}
}
