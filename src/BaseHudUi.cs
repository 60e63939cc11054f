/*
 * HUD base whose visibility is a 0-to-1 value: SetVisible sets VisiblityAnimation directly or
 * tweens it with HOTween, and the property setter applies it as panel alpha and slides each screen
 * anchor between an off-screen offset and its rest position.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public abstract class BaseHudUi : MonoBehaviour {

    public bool CanExit = true;

    public const float HudVisibleAnimationTime = 1.5f;

    /// <summary>
    /// 1 is fully shown, 0 fully hidden.
    /// </summary>
    private float _visibiltyAni = 1;

	[SerializeField]
	protected List<UIAnchor> screenAnchors;

    private Tweener tween;
    private UIPanel panel;

    public virtual void Close() {
        Destroy(gameObject);
    }

    public virtual void SetVisible(bool visible, bool animated = false) {
        // Kills any running tween so a new call does not fight the previous one.
        if (tween != null) {
            tween.Kill();
            tween = null;
        }

        var value = visible ? 1.0f : 0.0f;

        // A repeated call for the same state returns without starting a tween.
        if (value == VisiblityAnimation) {
            return;
        }

        if (animated) {
            var parms = new TweenParms();
            // HOTween drives the property by this name each step, so renaming the property means
            // changing this string.
            parms.Prop("VisiblityAnimation", value);
            parms.Ease(visible ? EaseType.EaseOutCubic : EaseType.EaseInOutSine);
            tween = HOTween.To(this, HudVisibleAnimationTime, parms);
        }
        else {
            VisiblityAnimation = value;
        }
    }

    public float VisiblityAnimation {
        get { return _visibiltyAni; }
        set {
            _visibiltyAni = value;
            
            // Fix bug 24859: this actually happens when the script is in the 
            // RootUIs object, confusing things.
            if (panel == null) {
                panel = UIPanel.Find(transform);;
                if (panel && panel.gameObject == RootUI.Instance.gameObject) {
                    panel = null;
                }
            }
            
            if (panel) {

                panel.alpha = Mathf.Min(1, value);
            }

            if (screenAnchors != null) {
                foreach (var anchor in screenAnchors) {
                    if (anchor) {
                        // Value 0 gives the full offset and 1 gives zero; for example 0.5 on a
                        // TopLeft anchor gives (-12.5, 12.5).
                        anchor.pixelOffset = Vector2.Lerp(GetAnchorOffset(anchor.side), Vector2.zero, value);
                        anchor.enabled = true; // so the uianchors aren't disabled
                    }
                }
            }
        }
    }

    /// <summary>
    /// With the default 25, Bottom gives (0, -25) and TopRight (25, 25); sides with no case, such
    /// as Center, give zero.
    /// </summary>
    protected Vector2 GetAnchorOffset(UIAnchor.Side anchor, float amount = 25.0f) {
        var offset = Vector2.zero;
        switch (anchor) {
            case UIAnchor.Side.Bottom:
                offset.y = -amount;
                break;
            case UIAnchor.Side.BottomLeft:
            case UIAnchor.Side.BottomRight:
                offset.y = -amount * 1.0f;
                break;
            case UIAnchor.Side.Top:
                offset.y = amount;
                break;
            case UIAnchor.Side.TopLeft:
            case UIAnchor.Side.TopRight:
                offset.y = amount * 1.0f;
                break;
        }

        switch (anchor) {
            case UIAnchor.Side.BottomLeft:
            case UIAnchor.Side.Left:
            case UIAnchor.Side.TopLeft:
                offset.x = -amount;
                break;
            case UIAnchor.Side.TopRight:
            case UIAnchor.Side.Right:
            case UIAnchor.Side.BottomRight:
                offset.x = amount;
                break;
        }
        return offset;
	}
}
