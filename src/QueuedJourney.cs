/// <summary>
/// A trip a troop on the home base is about to make in its vehicle form: to a point, or anywhere
/// when aimless.
/// </summary>
public class QueuedJourney
{
	public readonly float X;
	public readonly float Y;
	public readonly bool Aimless;

	public QueuedJourney(float x, float y, bool aimless)
	{
		X = x;
		Y = y;
		Aimless = aimless;
	}
}
