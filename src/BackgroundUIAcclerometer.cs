using UnityEngine;

/// <summary>
/// Moves a full-screen background widget a little as the device tilts, so it seems to lie behind
/// the interface. The widget is made a border larger than the screen on each side, and the tilt,
/// eased toward the latest reading, shifts it by up to that border, scaled by the multiplier (0
/// holds it still in the middle).
/// </summary>
public class BackgroundUIAcclerometer : MonoBehaviour
{
	/// <summary>
	/// How fast the shown tilt follows the device, per second.
	/// </summary>
	const float FollowSpeed = 4f;

	float border;
	float multiplier = 1f;
	Vector3 restPosition;
	Vector2 tilt;
	bool hasRestPosition;

	/// <summary>
	/// Sizes the widget on this object to the screen plus border (a fraction of the screen) on
	/// each side, and takes its present position as the middle.
	/// </summary>
	public void SetToScreenSize(float border)
	{
		this.border = border;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null && RootUI.Exists) {
			widget.width = Mathf.RoundToInt(RootUI.Instance.Width * (1f + 2f * border));
			widget.height = Mathf.RoundToInt(RootUI.Instance.Height * (1f + 2f * border));
		}
		restPosition = transform.localPosition;
		hasRestPosition = true;
	}

	public void SetMultiplier(float multiplier)
	{
		this.multiplier = Mathf.Clamp01(multiplier);
	}

	/// <summary>
	/// Forgets the tilt so far: the widget starts again from the middle.
	/// </summary>
	public void ResetInput()
	{
		tilt = Vector2.zero;
		Apply();
	}

	void Update()
	{
		Vector3 acceleration = Input.acceleration;
		Vector2 target = new Vector2(Mathf.Clamp(acceleration.x, -1f, 1f), Mathf.Clamp(acceleration.y, -1f, 1f));
		tilt = Vector2.Lerp(tilt, target, Mathf.Clamp01(Time.deltaTime * FollowSpeed));
		Apply();
	}

	void Apply()
	{
		if (!hasRestPosition) {
			restPosition = transform.localPosition;
			hasRestPosition = true;
		}
		float maxX = RootUI.Exists ? RootUI.Instance.Width * border : 0f;
		float maxY = RootUI.Exists ? RootUI.Instance.Height * border : 0f;
		transform.localPosition = restPosition + new Vector3(-tilt.x * maxX * multiplier, -tilt.y * maxY * multiplier, 0f);
	}

	/// <summary>
	/// From from to to as t goes from 0 to 1, slow at both ends (smoothstep).
	/// </summary>
	public static float EaseInOut(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		return from + (to - from) * t * t * (3f - 2f * t);
	}
}
