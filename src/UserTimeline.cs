using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player's place on one bundle timeline. Each step of the timeline runs in three phases: a
/// countdown (the offer is announced), the offer itself (its bundle can be bought) and a cooldown;
/// then the next step starts. After the last step the timeline is finished. The state is kept in a
/// TimelineStatusTO and moved on by server time.
/// </summary>
public class UserTimeline
{
	readonly TimelineStatusTO status;

	public UserTimeline(InAppPurchaseTimeline template, TimelineStatusTO status)
	{
		Template = template;
		this.status = status;
	}

	public InAppPurchaseTimeline Template { get; private set; }

	public TimelineStatusTO Status
	{
		get { return status; }
	}

	/// <summary>
	/// The current step, or null before the start and after the end.
	/// </summary>
	public InAppPurchaseTimelineStep StepTemplate
	{
		get
		{
			if (status.status == TimelineStatusTO.Status.NotStarted || status.status == TimelineStatusTO.Status.Finished) {
				return null;
			}
			if (Template == null || Template.steps == null || status.stepIndex < 0 || status.stepIndex >= Template.steps.Length) {
				return null;
			}
			return Template.steps[status.stepIndex];
		}
	}

	public TimelineStatusTO.Status StepStatus
	{
		get { return status.status; }
	}

	/// <summary>
	/// The bundle of the current step, whatever its phase; null when there is no current step.
	/// </summary>
	public InAppPurchaseBundle Bundle
	{
		get
		{
			var step = StepTemplate;
			return step == null ? null : step.bundle;
		}
	}

	/// <summary>
	/// Server time when the current phase ends; null when nothing more will happen.
	/// </summary>
	public DateTime? NextEvent
	{
		get
		{
			if (status.nextEvent <= 0L || status.status == TimelineStatusTO.Status.Finished) {
				return null;
			}
			return DateUtils.UnixTimeStampToDateTime(status.nextEvent);
		}
	}

	/// <summary>
	/// Starts the timeline at its first step at the given server time (ms).
	/// </summary>
	public void Start(long nowMs)
	{
		status.stepIndex = 0;
		EnterPhase(TimelineStatusTO.Status.Countdown, nowMs);
		Advance(nowMs);
	}

	/// <summary>
	/// Moves through every phase that has ended by the given server time (ms). Returns whether
	/// anything changed.
	/// </summary>
	public bool Advance(long nowMs)
	{
		bool changed = false;
		while (status.status != TimelineStatusTO.Status.NotStarted
		       && status.status != TimelineStatusTO.Status.Finished
		       && status.nextEvent <= nowMs) {
			long phaseEnd = status.nextEvent;
			switch (status.status) {
			case TimelineStatusTO.Status.Countdown:
				EnterPhase(TimelineStatusTO.Status.InProgress, phaseEnd);
				break;
			case TimelineStatusTO.Status.InProgress:
				EnterPhase(TimelineStatusTO.Status.Cooldown, phaseEnd);
				break;
			case TimelineStatusTO.Status.Cooldown:
				status.stepIndex++;
				EnterPhase(TimelineStatusTO.Status.Countdown, phaseEnd);
				break;
			}
			changed = true;
		}
		return changed;
	}

	/// <summary>
	/// The offer of the current step was bought at the given server time (ms): the step goes on to
	/// its cooldown at once.
	/// </summary>
	public void BumpUpdate(long nowMs)
	{
		if (status.status == TimelineStatusTO.Status.InProgress) {
			EnterPhase(TimelineStatusTO.Status.Cooldown, nowMs);
			Advance(nowMs);
		}
		status.updatedTime = nowMs;
	}

	/// <summary>
	/// Opens the current offer's dialog, when the offer is on.
	/// </summary>
	public void OpenDialog(string trafficSource)
	{
		var step = StepTemplate as InAppPurchaseTimelineStepBundle;
		if (step != null && StepStatus == TimelineStatusTO.Status.InProgress && Bundle != null) {
			FullscreenBundleDialog.ShowInProgress(this, step, Template.id, trafficSource);
		}
	}

	void EnterPhase(TimelineStatusTO.Status phase, long startMs)
	{
		var steps = Template == null ? null : Template.steps;
		if (steps == null || status.stepIndex >= steps.Length) {
			status.status = TimelineStatusTO.Status.Finished;
			status.nextEvent = 0L;
			status.updatedTime = startMs;
			return;
		}
		var step = steps[status.stepIndex];
		int seconds = 0;
		switch (phase) {
		case TimelineStatusTO.Status.Countdown: seconds = step.countdownBefore; break;
		case TimelineStatusTO.Status.InProgress: seconds = step.duration; break;
		case TimelineStatusTO.Status.Cooldown: seconds = step.cooldownAfter; break;
		}
		status.status = phase;
		status.nextEvent = startMs + Math.Max(0, seconds) * 1000L;
		status.updatedTime = startMs;
	}

	public override string ToString()
	{
		return "UserTimeline " + (Template == null ? "?" : Template.id) + " step " + status.stepIndex + " " + status.status;
	}
}
