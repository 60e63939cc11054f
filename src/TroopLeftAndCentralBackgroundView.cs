/*
 * Background scene with one troop container and a main camera that moves between a central framing
 * and a troop-left framing. CheckCameraCaptures runs on every SetTroop and records the two
 * reference cameras into keyframes, once each. SetupCentralPosition and SetupTroopLeftPosition
 * then apply one of those keyframes to the main camera and set the camera animator's "central"
 * bool. The other members forward taps and form requests to the container.
 */
using UnityEngine;
using System.Collections.Generic;

public class TroopLeftAndCentralBackgroundView : DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>
{
    [SerializeField]
    Troop3DContainer troopContainer;

    [SerializeField]
    Camera mainCamera;
    public Camera Camera {
        get { return mainCamera; }
    }

    [SerializeField]
    Animator cameraAnimator;

    [SerializeField]
    Camera centralCamera;
    [SerializeField]
    Camera troopLeftCamera;

    /// <summary>
    /// Both stay null until the first SetTroop, so positioning calls made before then only set the
    /// animator bool.
    /// </summary>
    CameraKeyframe centralCameraKeyframe;
    CameraKeyframe troopLeftCameraKeyframe;

    public Troop3DContainer TroopContainer {
        get { return troopContainer; }
    }

    /// <summary>
    /// Only the main camera is reported; the two reference cameras serve only as keyframe sources.
    /// </summary>
    protected override List<Camera> GetCameras()
    {
        var cameras = new List<Camera>();

        cameras.Add(mainCamera);

        return cameras;
    }

    protected void CheckCameraCaptures() {
        if(centralCamera && centralCameraKeyframe == null) {
            centralCameraKeyframe = new CameraKeyframe();
            centralCameraKeyframe.Capture(centralCamera);
        }
        if(troopLeftCamera && troopLeftCameraKeyframe == null) {
            troopLeftCameraKeyframe = new CameraKeyframe();
            troopLeftCameraKeyframe.Capture(troopLeftCamera);
        }

        // The main camera is switched on whenever a troop is set.
        if(mainCamera) {
            mainCamera.gameObject.SetActive(true);
        }
    }

    public void SetupCentralPosition(bool animate)
    {
        if(cameraAnimator) {
            cameraAnimator.SetBoolIfExists("central", true);
        }
        if(centralCameraKeyframe != null) {
            centralCameraKeyframe.SetOn(mainCamera, animate);
        }
    }

    public void SetupTroopLeftPosition(bool animate)
    {
        if (cameraAnimator) {
            cameraAnimator.SetBoolIfExists("central", false);
        }
        if (troopLeftCameraKeyframe != null) {
            troopLeftCameraKeyframe.SetOn(mainCamera, animate);
        }
    }

    public void SetTroop(com.torvinex.wolf.config.TroopTemplate troop, bool isStasisLocked) {
        CheckCameraCaptures();
        if(troopContainer) {
            troopContainer.Setup(troop, isStasisLocked);
        }
    }

    public void HandleTap() {
        if(troopContainer) {
            troopContainer.HandleTap();
        }
    }

    public void SetChangeFormState(bool vehicle) {
        if(troopContainer) {
            troopContainer.SetChangeFormState(vehicle);
        }
    }

    /// <summary>
    /// Turns off the camera animator so that keyframes applied to the main camera set the framing.
    /// </summary>
    public void DisableCameraAnimation() {
        if(cameraAnimator) {
            cameraAnimator.enabled = false;
        }
    }

    public void EnableCameraAnimation() {
        if(cameraAnimator) {
        }
    }
}
