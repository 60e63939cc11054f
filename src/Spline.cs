/// <summary>
/// Easing curves over a parameter running from 0 to 1.
/// </summary>
public static class Spline
{
	/// <summary>
	/// Eases in and out: 0 and 1 stay put, the slope is flat at both ends (3t² - 2t³). The
	/// parameter is clamped to [0, 1] first.
	/// </summary>
	public static float SmoothStep(float t)
	{
		if (t <= 0f) {
			return 0f;
		}
		if (t >= 1f) {
			return 1f;
		}
		return t * t * (3f - 2f * t);
	}
}
