/*
 * Pre-war panel that shows the rival alliance's name once at Start and redraws the countdown every
 * frame. ViewRivals opens the war leaderboard.
 */
using UnityEngine;

public class WarPrePanel : WarRoomSubPanelBase
{
	[SerializeField]
	private UILabel VsRivalLabel;

	private void Start()
	{
		if (VsRivalLabel)
		{
			Alliance rivalAlliance = Stage.GetRivalAlliance();
			if (rivalAlliance != null)
			{
				VsRivalLabel.text = rivalAlliance.Name;
			}
			else
			{
				// "?" stands in while the rival is still unknown.
				VsRivalLabel.text = "?";
			}
		}
	}

	/// <summary>
	/// Runs every frame, so GetTimeRemainingString can also nudge the stage on once it has expired.
	/// </summary>
	private void Update()
	{
		if (TimeLeft)
		{
			TimeLeft.text = GetTimeRemainingString();
		}
	}

	public void ViewRivals()
	{
		Session.Instance.Contests.War.ShowLeaderboard();
	}

	public void ViewRivalKingdom()
	{
	}
}
