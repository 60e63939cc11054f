/// <summary>
/// The look of a loading transition, and how quickly it covers the screen.
/// </summary>
public enum TransitionType
{
	Default,
	/// <summary>The full loading screen with the game's artwork, used at start and login.</summary>
	Wolf,
	/// <summary>A short cover for quick loads, such as a single command round trip.</summary>
	QuickLoad,
	/// <summary>Going to or from a scene that is mostly UI.</summary>
	UiScene,
	/// <summary>Going into battle.</summary>
	Battle,
	/// <summary>A slow, dramatic cover.</summary>
	Bold,
}
