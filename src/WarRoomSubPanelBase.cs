/*
 * Base for war room panels. Stage is read from the session on every access, and it turns the
 * stage's times into friendly strings for subclasses.
 */
using System;
using UnityEngine;

public class WarRoomSubPanelBase : MonoBehaviour
{
	[SerializeField]
	protected UILabel TimeLeft;

	[SerializeField]
	protected WolfButton DebugSkip;

	public WarContestStage Stage
	{
		get
		{
			return Session.Instance.Contests.War;
		}
	}

	public string GetTimeSinceString()
	{
		return DateUtils.CreateFriendlyTimeSpanString(Stage.GetTimeSince());
	}

	public string GetTimeRemainingString(string finishedString = "")
	{
		// With no stage, the argument is returned unchanged; otherwise it serves as the fallback
		// text and is replaced by the formatted result.
		if (Stage != null)
		{
			TimeSpan timeToExpire = Stage.GetTimeToExpire();
			finishedString = DateUtils.CreateFriendlyTimeSpanString(timeToExpire, finishedString);
			// Once the countdown has passed zero, a nudgeable stage is asked to advance, and only
			// a successful nudge triggers an immediate network flush.
			if (timeToExpire.TotalMilliseconds < 0.0 && Stage.CanBeNudged && Stage.TryNudgeForNextStage())
			{
				Session.Instance.Network.FlushASAP();
			}
		}
		return finishedString;
	}

	public void SkipStage()
	{
	}
}
