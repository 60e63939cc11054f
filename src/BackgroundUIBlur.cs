/*
 * Shows a captured scene image as a full-screen backdrop under the UI and blurs it step by step.
 * BlurIn installs the texture and starts a fade-in. During the fade-in, Update reruns a downscale
 * blur pass each frame and eases the accelerometer backdrop's multiplier up. BlurOut fades alpha
 * to zero, then deactivates the object and releases the texture.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class BackgroundUIBlur : MonoBehaviour
{
    private RenderTexture renderSource;
    private Material material;
    private UITexture uiTexture;
    private BackgroundUIAcclerometer accelBackground;
    private float blurInTime;
    private int inOutDirection;

    /// <summary>
    /// The body runs only once, because a present uiTexture means the components were already
    /// added. The large z and the very low depth put the texture beneath other UI widgets.
    /// </summary>
    private void EnsureInit()
    {
        if (uiTexture)
            return;

        uiTexture = gameObject.AddComponent<UITexture>();
        uiTexture.transform.localPosition = new Vector3(0, 0, 1000);
        uiTexture.depth = -10000;

        accelBackground = gameObject.AddComponent<BackgroundUIAcclerometer>();
        accelBackground.SetToScreenSize(0.03f);

        if (!material)
            material = new Material(Shader.Find("TorviNex/BlurPass"));
    }

    public void BlurIn(RenderTexture render)
    {
        EnsureInit();
        if (render != renderSource)
        {
            CleanSourceTexture();
            renderSource = render;
            uiTexture.mainTexture = render;
        }

        gameObject.SetActive(true);
        // Restarts the fade-in from zero, even over a running fade-out.
        blurInTime = 0;
        inOutDirection = 1;
        uiTexture.alpha = 1;
        accelBackground.SetMultiplier(0);
        accelBackground.ResetInput();

        DoBlurPass(GameFeatures.Instance.UI_BlurSpread);
    }

    void Update()
    {
        if (inOutDirection > 0)
        {
            // The fade-in lasts as long as the dialog fade time, but never less than half a
            // second. Each frame in that window blurs the already blurred texture again, so the
            // blur deepens frame by frame. At 60 fps, a 0.5 s run gives about 30 passes.
            float runTime = Mathf.Max(0.5f, RootUI.Instance.DialogFadeIn);
            if (blurInTime < runTime)
            {
                DoBlurPass(GameFeatures.Instance.UI_BlurSpread);

                blurInTime += Time.deltaTime;
                if (blurInTime >= runTime)
                {
                    blurInTime = runTime;
                    inOutDirection = 0;
                }

                float blur = BackgroundUIAcclerometer.EaseInOut(0, 1, Mathf.Clamp(blurInTime / runTime, 0f, 1f));
                accelBackground.SetMultiplier(blur);
            }
        }
        else if (inOutDirection < 0)
        {
            if (uiTexture && uiTexture.alpha > 0)
            {
                // Alpha drops by 2 per second, so a full fade takes 0.5 s. The multiplier follows
                // as (alpha - 0.5) * 2, so alpha 0.75 gives 0.5.
                uiTexture.alpha -= Time.deltaTime * 2;
                accelBackground.SetMultiplier((uiTexture.alpha - 0.5f) * 2);
            }
            else
            {
                inOutDirection = 0;
                gameObject.SetActive(false);
                CleanSourceTexture();
            }
        }
    }

    void DoBlurPass(float spread = 1)
    {
        if (renderSource != null)
        {
            material.SetFloat("Spread", spread);

            RenderTexture origActive = RenderTexture.active;
            RenderTexture.active = renderSource;

            // Downsamples to a quarter in each dimension through the blur material, so 1920x1080
            // becomes 480x270. The result is then stretched back over the source, which softens it
            // further.
            RenderTexture temp = RenderTexture.GetTemporary((int)(renderSource.width * 0.25f), (int)(renderSource.height * 0.25f), 0);

            Graphics.Blit(renderSource, temp, material);

            renderSource.DiscardContents();
            Graphics.Blit(temp, renderSource);
            RenderTexture.ReleaseTemporary(temp);

            RenderTexture.active = origActive;
        }
    }
    
    public void BlurOut()
    {
        if (!uiTexture)
            return;

        inOutDirection = -1;
    }

    public void BlurOutImmediate()
    {
        if (!uiTexture)
            return;

        inOutDirection = 0;
        gameObject.SetActive(false);
        CleanSourceTexture();
    }

    public RenderTexture GetOrCreateRenderSource()
    {
        EnsureInit();
        if (renderSource == null)
        {
            // Screen-sized, with a 16-bit depth buffer, so whole cameras can render into it.
            renderSource = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);
            uiTexture.mainTexture = renderSource;
        }
        return renderSource;
    }

    void OnDestroy()
    {
        CleanSourceTexture();

        if (material)
            Object.Destroy(material);
    }

    private void CleanSourceTexture()
    {
        if (uiTexture)
            uiTexture.mainTexture = null;

        if (renderSource)
        {
            renderSource.Release();
            Object.Destroy(renderSource);
        }
    }
}
