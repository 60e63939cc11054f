/*
 * Drives a camera that stays behind and above a troop for as long as its technique runs. Each
 * frame it aims at the midpoint between the troop and the technique's target, turns a kept
 * horizontal look direction towards that aim and eases both position and rotation towards the
 * wanted ones. It cancels itself when the troop is gone, dead or no longer in a technique.
 */
using UnityEngine;

/// <summary>
/// Follows a troop through its technique from behind and above, looking at where the technique is
/// aimed, turning at most a set number of degrees a second; it ends when the technique does.
/// </summary>
public class TechniqueCamera : SpecialCamera
{
	/// <summary>
	/// Horizontal direction the camera looks along; it starts from the camera's forward and only
	/// turns gradually.
	/// </summary>
	private Vector3 lookDirection;

	public override void StartFollowingEntity(TileEntity entity, Camera camera, Vector3 currentGroundPos)
	{
		base.StartFollowingEntity(entity, camera, currentGroundPos);
		lookDirection = camera.transform.forward;
	}

	protected override void DoCameraLogic(Camera theCamera)
	{
		if (targetEntity == null || targetEntity.IsRemoved || !targetEntity.Status.Alive || targetEntity.Technique == null || !targetEntity.Technique.TechniqueIsInProgress())
		{
			CancelCamera(theCamera, true);
			return;
		}
		FeatureFlags features = GameFeatures.Instance;
		Vector3 troop = targetEntity.ProjectedViewPosition;
		TechniqueNavigation navigation = targetEntity.Navigation as TechniqueNavigation;
		Vector3? aim = navigation != null ? navigation.GetTechniqueTarget() : null;
		// With a target, the focus is halfway between troop and target; without one it is the
		// troop itself.
		Vector3 focus = aim.HasValue ? (troop + TileViewUtils.ModelToView(aim.Value)) * 0.5f : troop;

		Vector3 flat = focus - troop;
		flat.y = 0f;
		// A target almost under the troop gives no usable direction, so the troop's facing is
		// used; if that is flat too, world forward is used.
		if (flat.sqrMagnitude < 0.0001f)
		{
			flat = TileViewUtils.ModelToView(targetEntity.Position.Facing);
			flat.y = 0f;
		}
		Vector3 wanted = flat.sqrMagnitude > 0f ? flat.normalized : Vector3.forward;
		// The largest turn per frame is MaxTurnDegrees × 10 × deltaTime degrees: with 30 and a
		// 0.02 s frame, about 6 degrees.
		lookDirection = Vector3.RotateTowards(lookDirection, wanted, features.TechniqueCam_MaxTurnDegrees * Mathf.Deg2Rad * Time.deltaTime * 10f, 0f);

		// The camera sits TechniqueCam_Distance behind the focus along the look direction,
		// TechniqueCam_Height above it.
		Vector3 position = focus - lookDirection * features.TechniqueCam_Distance;
		position.y = focus.y + features.TechniqueCam_Height;
		// Each frame covers deltaTime × 4 of the remaining way, capped at all of it: at 0.02 s, 8
		// percent.
		theCamera.transform.position = Vector3.Lerp(theCamera.transform.position, position, Mathf.Clamp01(Time.deltaTime * 4f));
		Quaternion look = Quaternion.LookRotation(focus - theCamera.transform.position, Vector3.up);
		theCamera.transform.rotation = Quaternion.Slerp(theCamera.transform.rotation, look, Mathf.Clamp01(Time.deltaTime * 4f));
	}

	protected override float GetReturnDuration()
	{
		return GameFeatures.Instance.TechniqueCam_ReturnDuration;
	}
}
