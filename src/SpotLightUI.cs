using UnityEngine;

/// <summary>
/// A spotlight on the interface over a point of the map: it follows the point as the map camera
/// moves, and can travel to another point over some seconds.
/// </summary>
public class SpotLightUI : MonoBehaviour
{
	private Vector3 worldPosition;
	private Camera viewCamera;

	private Vector3 tweenFrom;
	private Vector3 tweenTo;
	private float tweenDuration;
	private float tweenTime;

	public Vector3 WorldPosition
	{
		get { return worldPosition; }
	}

	/// <summary>
	/// Puts the spotlight on the point, as seen by the camera.
	/// </summary>
	public void Track(Vector3 position, Camera camera)
	{
		worldPosition = position;
		viewCamera = camera;
		tweenDuration = 0f;
		UpdatePosition();
	}

	/// <summary>
	/// Moves the spotlight to the point over the given seconds.
	/// </summary>
	public void TweenTo(Vector3 position, float seconds)
	{
		if (seconds <= 0f) {
			worldPosition = position;
			tweenDuration = 0f;
			UpdatePosition();
			return;
		}
		tweenFrom = worldPosition;
		tweenTo = position;
		tweenDuration = seconds;
		tweenTime = 0f;
	}

	private void LateUpdate()
	{
		if (tweenDuration > 0f) {
			tweenTime += Time.deltaTime;
			float t = Mathf.Clamp01(tweenTime / tweenDuration);
			worldPosition = Vector3.Lerp(tweenFrom, tweenTo, t);
			if (t >= 1f) {
				tweenDuration = 0f;
			}
		}
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		Camera camera = viewCamera ? viewCamera : Camera.main;
		if (!camera || !RootUI.Exists) {
			return;
		}
		Vector3 screen = camera.WorldToScreenPoint(worldPosition);
		transform.position = RootUI.Instance.transform.TransformPoint(RootUI.Instance.ScreenPositionToUIPosition(screen));
	}
}
