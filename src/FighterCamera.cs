/*
 * Side-on battle camera for a fighting troop. It frames the midpoint between the troop and its
 * navigation target from beside the troop and eases toward it each frame. It cancels once the
 * troop is removed or dead, or its target is missing or untargetable.
 */
using UnityEngine;

public class FighterCamera : SpecialCamera
{
    protected override void DoCameraLogic(Camera theCamera)
    {
        if (targetEntity == null)
        {
            CancelCamera(theCamera, true);
            return;
        }

        if (targetEntity.IsRemoved || !targetEntity.Status.Alive || targetEntity.Navigation.TargetEntity == null || !targetEntity.Navigation.TargetEntity.Targetable)
        {
			CancelCamera(theCamera, true);
            targetEntity = null;
            return;
        }

        Vector3 target = targetEntity.CenterPosition;
        if (targetEntity.Navigation != null && targetEntity.Navigation.TargetEntity != null)
            target = (target + targetEntity.Navigation.TargetEntity.CenterPosition) * 0.5f;
        target = TileViewUtils.ModelToView(target);

        Vector3 facing = TileViewUtils.ModelToView(targetEntity.Position.Facing);
        // The cross of facing with up gives the horizontal perpendicular. For facing +z it is -x,
        // so the camera stands FightCam_Distance to the troop's right.
        Vector3 sideward = Vector3.Cross(facing, new Vector3(0, 1, 0)).normalized;

        Vector3 position = target - sideward * GameFeatures.Instance.FightCam_Distance;
        // These heights are absolute, not added to the target's y. The camera sits at the
        // projectile target height plus FightCam_Height, and the look point at that height times
        // FightCam_FocusHeight.
        position.y = EntityTemplateCommonUtils.GetProjectileTargetHeight(targetEntity.TemplateAsTroop) + GameFeatures.Instance.FightCam_Height;
        target.y = EntityTemplateCommonUtils.GetProjectileTargetHeight(targetEntity.TemplateAsTroop) * GameFeatures.Instance.FightCam_FocusHeight;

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
