using UnityEngine;

/// <summary>
/// Interface that stays over a thing in the scene: each frame it moves to where the tracked
/// transform (plus an offset in world units) is seen by the main camera.
/// </summary>
public class TransformTrackingUI : MonoBehaviour
{
	private Transform target;
	private Vector3 offset;

	public Transform Target
	{
		get { return target; }
	}

	public void Track(Transform target)
	{
		Track(target, Vector3.zero);
	}

	public void Track(Transform target, Vector3 offset)
	{
		this.target = target;
		this.offset = offset;
		UpdatePosition();
	}

	protected virtual void LateUpdate()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (!target) {
			return;
		}
		Camera camera = Camera.main;
		if (!camera || !RootUI.Exists) {
			return;
		}
		Vector3 screen = camera.WorldToScreenPoint(target.position + offset);
		transform.position = RootUI.Instance.transform.TransformPoint(RootUI.Instance.ScreenPositionToUIPosition(screen));
	}
}
