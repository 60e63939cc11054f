/// <summary>
/// Where the transition cover is: Clear (nothing shown), FadingIn, FadedIn (screen fully covered)
/// and FadingOut.
/// </summary>
public enum TranstionState
{
	Clear,
	FadingIn,
	FadedIn,
	FadingOut,
}
