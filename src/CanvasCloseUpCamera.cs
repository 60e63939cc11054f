/*
 * Close-up camera that glides each frame toward a point diagonally offset from a living target
 * entity and turns to look at it. It cancels when the target is gone, removed or dead.
 */
using UnityEngine;

public class CanvasCloseUpCamera : SpecialCamera
{
    protected override void DoCameraLogic(Camera theCamera)
    {
        if (targetEntity == null)
        {
            CancelCamera(theCamera, true);
            return;
        }

        if (targetEntity.IsRemoved || !targetEntity.Status.Alive)
        {
            CancelCamera(theCamera, true);
            targetEntity = null;
            return;
        }

        Vector3 target = targetEntity.ProjectedViewPosition;
        // The goal sits FightCam_Distance along (+x, -z) from the target. It is raised above the
        // target's y by the projectile target height plus FightCam_Height, and the look point
        // rises by that height times FightCam_FocusHeight.
        Vector3 position = target + new Vector3(1.0f, 0, -1.0f) * GameFeatures.Instance.FightCam_Distance;
        position.y += EntityTemplateCommonUtils.GetProjectileTargetHeight(targetEntity.TemplateAsTroop) + GameFeatures.Instance.FightCam_Height;
        target.y += EntityTemplateCommonUtils.GetProjectileTargetHeight(targetEntity.TemplateAsTroop) * GameFeatures.Instance.FightCam_FocusHeight;

        // Covers dt * speed of the remaining gap each frame, so speed 5 at 0.02 s covers 10%.
        Vector3 slidedPosition = Vector3.Lerp(theCamera.transform.position, position, Time.deltaTime * GameFeatures.Instance.FightCam_MoveSpeed);
        theCamera.transform.position = slidedPosition;
        Quaternion lookDirection = Quaternion.LookRotation(target - position, new Vector3(0, 1, 0));
        theCamera.transform.rotation = Quaternion.Slerp(theCamera.transform.rotation, lookDirection, Time.deltaTime * GameFeatures.Instance.FightCam_RotateSpeed);
    }

    protected override float GetReturnDuration()
    {
        return GameFeatures.Instance.TechniqueCam_ReturnDuration;
    }
}
