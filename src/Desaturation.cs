/// <summary>
/// The grey screen effect shown while the game waits on the player (a defeat, a pause).
/// </summary>
public static class Desaturation
{
	public static bool Enabled { get; private set; }

	public static void SetDesaturationEnabled(bool enabled)
	{
		Enabled = enabled;
	}
}
