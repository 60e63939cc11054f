/*
 * Represents one toast notification that a stacker moves and removes. Remove fades the toast out
 * and shrinks it over a quarter second before destroying it, or destroys it at once when inactive.
 * MoveTo slides the toast or places it instantly, and SetNotification fills its labels and link
 * button from config.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class Toast : MonoBehaviour
{
    /// <summary>
    /// When true, the ToastStacker will not remove this toast within its limit.
    /// </summary>
    public bool Sticky = false;

    public bool HasAppeared = false;
    public TweenPosition PositionTween = null;
    public TweenAlpha AlphaTween = null;
    public LabelSymbol Labels = null;
    public ButtonSymbol Button = null;

    public void Remove()
    {
        // Unity's bool check makes Remove on an already destroyed toast do nothing.
        if (!this)
            return;

        // Remove instantly if not active
        if (!gameObject.activeInHierarchy)
        {
            Destroy(gameObject);
            return;
        }

        // Kill all other alpha tweens
        if (AlphaTween)
        {
            // The previous alpha tween is stopped and destroyed so it cannot run against the
            // fade-out.
            AlphaTween.enabled = false;
            Destroy(AlphaTween);
        }

        const float duration = 0.25f;
        AlphaTween = TweenAlpha.Begin(gameObject, duration, 0);
        TweenScale.Begin(gameObject, duration, new Vector3(0.5f, 0.5f, 1));
        AlphaTween.AddOnFinished(() => { Destroy(gameObject); });
    }

    public UITweener MoveTo(Vector3 destination, float duration = 0.25f)
    {
        UITweener tween = null;
        // A zero or negative duration snaps the toast into place and returns null, so callers must
        // check before adding finish handlers.
        if (duration <= 0)
        {
            transform.localPosition = destination;
        }
        else
        {
            PositionTween = TweenPosition.Begin(gameObject, duration, destination);
            PositionTween.worldSpace = false;
            // from is reset to the current local position, so the slide starts where the toast is
            // now.
            PositionTween.from = transform.localPosition;
            PositionTween.to = destination;

            tween = PositionTween;
        }

        return tween;
    }

    public void SetNotification(DefaultNotification config)
    {
        if (Labels)
        {
            if (config.title != null)
                Labels.SetText(Lang.Tran(config.title));

            if (config.subtitle != null)
                Labels.SetText2(Lang.Tran(config.subtitle));
        }

        if (Button && !string.IsNullOrEmpty(config.url))
        {
            Button.ResetOnClick(sym =>
            {
                Application.OpenURL(config.url);
            });
        }
    }
}
