/*
 * Freezes a set of cameras behind open dialogs. With blurFirst set, the first dialog opening makes
 * each camera render once into a shared blur texture and then disables it; the blur backdrop fades
 * in and the world is paused. When the last dialog closes, the cameras are re-enabled, the world
 * resumes and the backdrop fades out.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraBackgroundUIBlur : MonoBehaviour
{
    private List<Camera> cameras;
    private BackgroundUIBlur uiBackgroundBlur;
    private bool camerasDisabled;
    private bool blurOnFirst;

    public void SetCameras(List<Camera> cameras, bool blurFirst)
    {
        this.cameras = cameras;
        // Sorts the caller's list in place by ascending depth, so higher-depth cameras draw over
        // lower ones in the shared texture. Depth differences are truncated to int, so depths 0
        // and 0.5 compare equal.
        cameras.Sort(delegate(Camera c1, Camera c2) { return (int) (c1.depth - c2.depth); });
        blurOnFirst = blurFirst;
    }
    
    void OnEnable()
    {
        // blurOnFirst is read only on enable and disable. SetCameras must therefore run before the
        // component is enabled for the dialog hooks to be added.
        if (blurOnFirst)
        {
            RootUI rootUI = RootUI.Instance;
            rootUI.FirstDialogOpened += BlurOutCamera;
            rootUI.LastDialogClosed += RemoveBlur;
            if (rootUI.HasDialog)
                BlurOutCamera();
        }
    }

    void OnDisable()
    {
        if (RootUI.Exists && blurOnFirst)
        {
            RootUI.Instance.FirstDialogOpened -= BlurOutCamera;
            RootUI.Instance.LastDialogClosed -= RemoveBlur;
        }

        if (uiBackgroundBlur)
            uiBackgroundBlur.BlurOutImmediate();

        ReenableCameras();
    }

    void OnDestroy()
    {
        if (uiBackgroundBlur)
        {
            Destroy(uiBackgroundBlur.gameObject);
            uiBackgroundBlur = null;
        }
    }

    public void BlurOutCamera()
    {
        if (cameras == null)
            return;

        if (uiBackgroundBlur == null)
            uiBackgroundBlur = NGUITools.AddChild<BackgroundUIBlur>(RootUI.Instance.gameObject);

        RenderTexture renderSource = uiBackgroundBlur.GetOrCreateRenderSource();

        RenderTexture origActive = RenderTexture.active;
        RenderTexture.active = renderSource;
        renderSource.DiscardContents();

        for (int i = 0; i < cameras.Count; i++)
        {
            Camera camera = cameras[i];

            camera.targetTexture = renderSource;
            camera.Render();
            // Disabled after rendering, so the scene stops redrawing while the blurred still image
            // stands in for it.
            camera.enabled = false;
            camera.targetTexture = null;
        }

        camerasDisabled = true;

        RenderTexture.active = origActive;

        uiBackgroundBlur.BlurIn(renderSource);

        if (WorldView.Current != null && WorldView.Current.World != null)
            WorldView.Current.World.PausedForDialog = true;
    }

    private void ReenableCameras()
    {
        if (camerasDisabled)
        {
            foreach (var camera in cameras)
                camera.enabled = true;

            camerasDisabled = false;
        }

        if (WorldView.Current != null && WorldView.Current.World != null)
            WorldView.Current.World.PausedForDialog = false;
    }

    public void RemoveBlur()
    {
        if (cameras == null)
            return;

        ReenableCameras();

        if (uiBackgroundBlur)
            uiBackgroundBlur.BlurOut();
    }
}
