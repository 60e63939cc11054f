/*
 * Orbits a camera around a target in response to drags on a collider. Drags set pitch and yaw
 * velocities. Update applies them with clamped pitch and decay, eases the distance toward
 * targetDistance, and smooths the orbit centre toward the chosen focus. The first moving frames
 * blend from the camera's earlier pose. Nothing happens until Setup supplies both transforms.
 */
using System;
using UnityEngine;

public class ViewRotater : MonoBehaviour
{
	public event Action OnDragStart;
	public event Action OnDragStop;

	[SerializeField] float targetDistance = 5f;
	[SerializeField] float maxAngleX = 50f;
	[SerializeField] float minAngleX = -10f;
	[SerializeField] float angleTouchSpeedX = 1f;
	[SerializeField] float angleTouchSpeedY = 1f;
	[SerializeField] float angularVelocityFrameDecay = 0.75f;
	[SerializeField] float transitionInDuration = 0.25f;
	[SerializeField] float targetPositionDuration = 0.25f;

	Transform viewCamera;
	Transform viewTarget;
	Transform activeViewTarget;
	Vector3 viewTargetOffset;
	[SerializeField] BoxCollider dragCollider;

	float currentDistance;
	float currentAngleX;
	float currentAngleY;
	float currentAngleVelocityX;
	float currentAngleVelocityY;
	float transitionInProgress;
	Quaternion transitionInFromRotation;
	Vector3 transitionInFromPosition;

	Vector3 targetPosition;
	Vector3 targetPositionVelocity;

	public void Setup(Transform camera, Transform target, bool captureDistance = true)
	{
		viewCamera = camera;
		viewTarget = target;
		AquireActiveViewTarget();
		// Starts the smoothed centre at the focus, so the first SmoothDamp does not sweep in from
		// the origin.
		targetPosition = activeViewTarget.TransformPoint(viewTargetOffset);
		if (captureDistance) {
			targetDistance = Vector3.Distance(camera.position, target.position);
		}
	}

	void Start()
	{
		UIEventListener l = UIEventListener.Get(dragCollider.gameObject);
		l.onDragStart += HandleDragStart;
		l.onDrag += HandleDrag;
		l.onDragEnd += HandleDragEnd;
		transitionInProgress = 0;
	}

	void HandleDragStart(GameObject go)
	{
		if (OnDragStart != null) {
			OnDragStart();
		}
		CaptureCurrentStatus();
		AquireActiveViewTarget();
	}

	/// <summary>
	/// Picks the orbit centre in this order: a ViewRotaterFocusPoint on the target or its children,
	/// a skinned mesh's bounds centre, a mesh filter's bounds centre, and finally the target
	/// itself. Mesh bounds are in local space, hence TransformPoint later.
	/// </summary>
	void AquireActiveViewTarget()
	{
		activeViewTarget = null;
		var focusPoint = viewTarget.GetComponent<ViewRotaterFocusPoint>();
		if (!focusPoint)
			focusPoint = viewTarget.GetComponentInChildren<ViewRotaterFocusPoint>();
		if (focusPoint) {
			activeViewTarget = focusPoint.Focus.transform;
			viewTargetOffset = Vector3.zero;
		}

		if (activeViewTarget == null) {
			var smr = viewTarget.GetComponentInChildren<SkinnedMeshRenderer>();
			if (smr && smr.sharedMesh) {
				activeViewTarget = smr.transform;
				viewTargetOffset = smr.sharedMesh.bounds.center;
			}
		}
		if (activeViewTarget == null) {
			var mf = viewTarget.GetComponentInChildren<MeshFilter>();
			if (mf && mf.mesh) {
				activeViewTarget = mf.transform;
				viewTargetOffset = mf.mesh.bounds.center;
			}
		}
		if (activeViewTarget == null) {	
			activeViewTarget = viewTarget;
			viewTargetOffset = Vector3.zero;
		}
	}

	void UpdateActiveViewTarget()
	{
		// Picks a new focus when the current one has been destroyed or deactivated.
		if (activeViewTarget == null || !activeViewTarget.gameObject.activeInHierarchy) {
			AquireActiveViewTarget();
		}
	}

	void HandleDragEnd(GameObject go)
	{
		if (OnDragStop != null) {
			OnDragStop();
		}
	}

	void CaptureCurrentStatus()
	{
		Vector3 delta = viewTarget.position - viewCamera.position;
		currentDistance = delta.magnitude;
		delta /= currentDistance;

		// DeltaAngle maps pitch into -180..180, so 350 becomes -10 and fits the
		// minAngleX..maxAngleX clamp.
		Vector3 currentAngle = Quaternion.LookRotation(delta).eulerAngles;

		currentAngleX = Mathf.DeltaAngle(0f, currentAngle.x);
		currentAngleY = currentAngle.y;

		// The blend source is captured only before the blend has advanced, so later drags do not
		// restart it.
		if (transitionInProgress == 0) {
			transitionInFromPosition = viewCamera.position;
			transitionInFromRotation = viewCamera.rotation;
		}
	}

	void HandleDrag(GameObject go, Vector2 delta)
	{
		// NOTE: As we're calculating an approximate camera angle,
		// we don't need to add any dependencies on Screen dimensions.
		//
		// If we wanted to calculate the true camera angle without
		// guesstimating the reasonable angle movement,
		// we'd have to use Screen.width and Screen.height dimensions.

		currentAngleVelocityX = delta.y * angleTouchSpeedX;
		// Horizontal drag drives yaw and vertical drag drives pitch; each event replaces the
		// velocity rather than adding to it.
		currentAngleVelocityY = delta.x * angleTouchSpeedY;
	}

	void Update()
	{
		if (viewCamera && viewTarget) {
			UpdateActiveViewTarget();

			bool moved = false;

			if (currentAngleVelocityX != 0) {
				currentAngleX = Mathf.Clamp(
					currentAngleX + currentAngleVelocityX,
					minAngleX, maxAngleX);
				// Decay is applied per frame, not per second: with 0.75, a velocity of 10 becomes
				// 7.5, then 5.6.
				currentAngleVelocityX *= angularVelocityFrameDecay;
				moved = true;
			}

			if (currentAngleVelocityY != 0) {
				currentAngleY = currentAngleY + currentAngleVelocityY;
				currentAngleVelocityY *= angularVelocityFrameDecay;
				moved = true;
			}

			if (moved) {
				if (currentDistance != targetDistance) {
					// Closes a quarter of the remaining gap each moving frame; for example, 8
					// toward 5 gives 7.25, then about 6.69.
					currentDistance = Mathf.Lerp(currentDistance, targetDistance, 0.25f);
				}

				Quaternion cameraRotation = Quaternion.Euler(currentAngleX, currentAngleY, 0);
				viewCamera.rotation = cameraRotation;

				targetPosition = Vector3.SmoothDamp(
					targetPosition,
					activeViewTarget.TransformPoint(viewTargetOffset),
					ref targetPositionVelocity,
					targetPositionDuration);

				// Places the camera currentDistance back along its own rotated back axis, so it
				// faces the centre.
				viewCamera.position = targetPosition + (cameraRotation * new Vector3(0, 0, -currentDistance));

				// Progress only advances on moving frames, so idle time does not use up the blend.
				if (transitionInProgress < transitionInDuration) {
					float alpha = transitionInProgress / transitionInDuration;
					alpha = Spline.SmoothStep(alpha);
					viewCamera.position = Vector3.Lerp(transitionInFromPosition, viewCamera.position, alpha);
					viewCamera.rotation = Quaternion.Slerp(transitionInFromRotation, viewCamera.rotation, alpha);
				}

				transitionInProgress += Time.deltaTime;
			}
		}
	}
}
