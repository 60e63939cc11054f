/*
 * Edit-mode camera that keeps its height, glides over the ground point under the screen centre
 * clamped to the world bounds, and turns to look straight down. For two seconds after following
 * starts it can track a target entity instead, and touches never cancel it.
 */
using UnityEngine;

public class EditCamera : SpecialCamera
{
    private float timeActive = 0;
    private bool shouldFollow = false;

    protected override void DoCameraLogic(Camera theCamera)
    {
        Vector2 point = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

        Vector3 groundPos = TileViewUtils.GetGroundPointFromScreen(theCamera, point, 0);
        // The ground point's y is the map's second axis, so it moves into view z. y then takes the
        // camera's own height, so only horizontal motion results.
        groundPos.z = groundPos.y;
        Vector3 cameraPos = theCamera.transform.position;
        groundPos.y = cameraPos.y;

        if (groundPos.x < 0)
            groundPos.x = 0;
        if (groundPos.x > WorldView.Current.World.Setup.Width)
            groundPos.x = WorldView.Current.World.Setup.Width;

        if (groundPos.z < 0)
            groundPos.z = 0;
        if (groundPos.z > WorldView.Current.World.Setup.Height)
            groundPos.z = WorldView.Current.World.Setup.Height;

        // Applied after clamping, so a followed entity's position is not clamped. The 2 s window
        // counts from StartFollowingEntity resetting timeActive.
        if (timeActive < 2.0f && shouldFollow && targetEntity != null)
        {
            Vector3 targetPos = targetEntity.CenterPosition;
            groundPos.x = targetPos.x;
            groundPos.z = targetEntity.CenterPosition.y;
        }

        theCamera.transform.position = Vector3.Lerp(theCamera.transform.position, groundPos, Time.deltaTime * GameFeatures.Instance.EditCam_MoveSpeed);
        // Looking down -y with +z as up keeps the map's vertical axis pointing up the screen.
        theCamera.transform.rotation = Quaternion.Slerp(theCamera.transform.rotation, Quaternion.LookRotation(new Vector3(0, -1, 0), new Vector3(0, 0, 1)), Time.deltaTime * GameFeatures.Instance.EditCam_RotateSpeed);

        timeActive += Time.deltaTime;
    }

    public override void StartFollowingEntity(TileEntity entity, Camera camera, Vector3 currentGroundPos)
    {
        base.StartFollowingEntity(entity, camera, currentGroundPos);
        timeActive = 0;
    }

    public override bool CancelledByTouch()
    {
        return false;
    }

    protected override float GetReturnDuration()
    {
        return GameFeatures.Instance.EditCam_ReturnSpeed;
    }

    public void SetShouldFollow(bool shouldFollowEntity)
    {
        shouldFollow = shouldFollowEntity;
    }
}
