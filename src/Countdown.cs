using UnityEngine;
using System;
using com.torvinex.wolf.config;
using System.Linq;

/// <summary>
/// Manages the state of a countdown timer counting down to a new target time.
/// </summary>
public class Countdown : MonoBehaviour, Symbolic
{
	[SerializeField] private UILabel countdownLabel;
	[SerializeField] private string formatTran;
	[SerializeField] private bool fullTime;

	private bool wasFinished = false;

	public Action OnFinished;
	public Action TimeChanged;
	private TimeSpan lastRoundedRemaining;

	/// <summary>
	/// Gets the time the countdown is counting to countdown to.
	/// </summary>
	public DateTime TargetServerTime { get; private set; }

	public bool IsFinished
	{
		get
		{
			return wasFinished;
		}
	}

	/// <summary>
	/// Gets the time remaining on the countdown.
	/// </summary>
	public TimeSpan TimeRemaining { get; private set; }

	private void Awake()
	{
		if (countdownLabel == null)
		{
			countdownLabel = GetComponent<UILabel>();
			if (countdownLabel == null)
				countdownLabel = GetComponentsInChildren<UILabel>(true).FirstOrDefault();
		}
	}

	/// <summary>
	/// Sets the time which the countdown will count to.
	/// </summary>
	/// <param name="serverTime">The time the countdown will be reaching for in server time.</param>
	public void SetTargetTime(DateTime serverTime)
	{
		TargetServerTime = serverTime;
		var realTime = ServerTime.Instance.GetCurrentTime();
		wasFinished = realTime >= serverTime;
	}

	/// <summary>
	/// Remaining time is recomputed every frame from server time, so changes to server time are
	/// picked up.
	/// </summary>
	void Update()
	{
		var now = ServerTime.Instance.GetCurrentTime();
		TimeRemaining = TargetServerTime - now;
		// OnFinished fires once per target; SetTargetTime resets the flag, and a target already in
		// the past never fires it.
		if (!wasFinished && TimeRemaining <= TimeSpan.Zero)
		{
			wasFinished = true;
			if (OnFinished != null)
			{
				OnFinished();
			}
		}
		// Truncates to whole seconds, so the label and TimeChanged update at most once per second;
		// for example 3.7 s becomes 3 s.
		var roundedRemaining = TimeSpan.FromTicks(TimeRemaining.Ticks - (TimeRemaining.Ticks % TimeSpan.TicksPerSecond));
		if (roundedRemaining != lastRoundedRemaining)
		{
			string label;
			if (fullTime)
			{
				label = DateUtils.CreateFullTimeSpanString(TimeRemaining);
			}
			else
			{
				label = DateUtils.CreateFriendlyTimeSpanString(TimeRemaining);
			}

			if (!string.IsNullOrEmpty(formatTran))
			{
				label = Lang.Tran(formatTran, "Time", label);
			}
			// Fails when no label was assigned or found in Awake.
			countdownLabel.text = label;

			if (TimeChanged != null)
			{
				TimeChanged();
			}
			lastRoundedRemaining = roundedRemaining;
		}
	}
}
