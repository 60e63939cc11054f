using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player's offer timelines (bundles offered in steps over time), one for each timeline of the
/// config. The session advances them each frame outside battle; a timeline not yet started starts
/// then, and a change is announced. Their state travels in TimelineStatusTOs.
/// </summary>
public class UserTimelines
{
	readonly Dictionary<string, UserTimeline> timelines = new Dictionary<string, UserTimeline>();
	DateTime lastUpdate;
	long lastChangeAnnounced;

	public event Action Updated;

	/// <summary>
	/// Takes the timelines' states as the server keeps them; timelines it does not know start anew.
	/// </summary>
	public void PopulateFromTOs(TimelineStatusTO[] tos)
	{
		timelines.Clear();
		if (tos == null) {
			return;
		}
		foreach (var to in tos) {
			if (to == null) {
				continue;
			}
			var template = Config.Shared.GetInAppPurchaseBundleTimelineById(to.timelineId);
			if (template != null) {
				timelines[to.timelineId] = new UserTimeline(template, to);
			}
		}
	}

	public TimelineStatusTO[] PopulateToTOs()
	{
		var tos = new List<TimelineStatusTO>();
		foreach (var timeline in timelines.Values) {
			tos.Add(timeline.Status);
		}
		return tos.ToArray();
	}

	/// <summary>
	/// Called each frame; the timelines move on at most once a second of server time, and the
	/// change is announced.
	/// </summary>
	public void Update()
	{
		var now = ServerTime.Instance.GetCurrentTime();
		if ((now - lastUpdate).TotalSeconds < 1) {
			return;
		}
		lastUpdate = now;

		long nowMs = ServerTime.Instance.GetCurrentTimeLong();
		bool changed = false;
		foreach (var template in Config.Shared.inAppPurchaseBundleTimelines) {
			if (template == null || string.IsNullOrEmpty(template.id)) {
				continue;
			}
			UserTimeline timeline;
			if (!timelines.TryGetValue(template.id, out timeline)) {
				timeline = new UserTimeline(template, new TimelineStatusTO { timelineId = template.id });
				timelines[template.id] = timeline;
				timeline.Start(nowMs);
				changed = true;
			} else if (timeline.Advance(nowMs)) {
				changed = true;
			}
		}

		// A change made outside (a bought offer ends its step) is announced here too.
		long lastChange = 0L;
		foreach (var timeline in timelines.Values) {
			lastChange = Math.Max(lastChange, timeline.Status.updatedTime);
		}
		if (lastChange > lastChangeAnnounced) {
			lastChangeAnnounced = lastChange;
			changed = true;
		}

		if (changed && Updated != null) {
			Updated();
		}
	}

	/// <summary>
	/// The player's timeline of the config id; null when there is none (yet).
	/// </summary>
	public UserTimeline GetTimelineById(string id)
	{
		UserTimeline timeline;
		return id != null && timelines.TryGetValue(id, out timeline) ? timeline : null;
	}

	/// <summary>
	/// The timeline whose offer now on sale is bought with the SKU; null when none is.
	/// </summary>
	public UserTimeline GetInProgressTimelineWithSKU(string skuId)
	{
		foreach (var timeline in timelines.Values) {
			if (timeline.StepStatus == TimelineStatusTO.Status.InProgress && timeline.Bundle != null && timeline.Bundle.sku_id == skuId) {
				return timeline;
			}
		}
		return null;
	}

	/// <summary>
	/// Of the timelines with an offer on sale now, the one whose offer ends first; null when no
	/// offer is on sale.
	/// </summary>
	public UserTimeline GetTimelineWithBundleEndingSoonest()
	{
		UserTimeline soonest = null;
		foreach (var timeline in timelines.Values) {
			if (timeline.StepStatus != TimelineStatusTO.Status.InProgress || timeline.Bundle == null) {
				continue;
			}
			if (soonest == null || (timeline.NextEvent ?? DateTime.MaxValue) < (soonest.NextEvent ?? DateTime.MaxValue)) {
				soonest = timeline;
			}
		}
		return soonest;
	}
}
