using System;

/// <summary>
/// The player's offer timelines (bundles offered in steps over time). The session advances them
/// each frame outside battle; a change is announced.
/// </summary>
public class UserTimelines
{
	DateTime lastUpdate;

	public event Action Updated;

	/// <summary>
	/// Called each frame; the timelines move on at most once a second of server time.
	/// </summary>
	public void Update()
	{
		var now = ServerTime.Instance.GetCurrentTime();
		if ((now - lastUpdate).TotalSeconds < 1) {
			return;
		}
		lastUpdate = now;
		if (Updated != null) {
			Updated();
		}
	}
}
