using System;

/// <summary>
/// The player's quests. Quest progress follows the player's stats and switches, so the quests are
/// told before a stat changes (PreStateChange) and look again once in the next frame (Update),
/// however many stats changed in between.
/// </summary>
public class UserQuests
{
	bool stateChanged;

	/// <summary>
	/// Raised in the frame after the player's state changed.
	/// </summary>
	public event Action StateChanged;

	public void PreStateChange()
	{
		stateChanged = true;
	}

	public void Update()
	{
		if (!stateChanged) {
			return;
		}
		stateChanged = false;
		if (StateChanged != null) {
			StateChanged();
		}
	}
}
