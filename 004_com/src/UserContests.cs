using System;

/// <summary>
/// The contests the player takes part in. A change of stage in any of them is announced.
/// </summary>
public class UserContests
{
	public event Action StageChanged;

	public void NotifyStageChanged()
	{
		if (StageChanged != null) {
			StageChanged();
		}
	}
}
