using System.Linq;
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using Holoville.HOTween;

/// <summary>
/// Base for deploy buttons. Owners subscribe to press and click, and subclasses supply the actual
/// deploy.
/// </summary>
public abstract class BattleDeployButton : MonoBehaviour, Symbolic {

    public TroopTemplate TroopTemplate { get; protected set;}

    protected ButtonSymbol Button;

    public Action<BattleDeployButton, bool> OnPress;
    public Action<BattleDeployButton> OnClick;

    public ParticleSystem SelectedEffect;

    [SerializeField] protected ActionHighlightUi Highlight;

    public bool Selected { get; protected set; }

    public bool HaveSpent { get; protected set; }

    public abstract DeployRadiusView CreateRadiusView();

    public abstract bool TryDeploy(Vector2 vector2, bool withVisualisation);

    public float InternalSelectedScale = 1.1f;
    public float InternalSelectedScaleDuration = 0.2f;

    public virtual void Awake() {
        Button = GetComponent<ButtonSymbol>();
        Button.OnPress += HandleOnPress;
        Button.OnClick += HandleOnClick;

        if (SelectedEffect) {
            SelectedEffect.enableEmission = false;
        }

        if (Highlight == null) {
            Highlight = GetComponentInChildren<ActionHighlightUi>();
        }

        CalculateOffsets();
    }

    // Team button or Box wants to know when someone presses it. This is what notifies them.
    public void HandleOnPress(ButtonSymbol arg1, bool pressed) {
        // External listeners are notified before the subclass hook runs.
        if (OnPress != null) {
            OnPress(this, pressed);
        }

        WasPressed(pressed);
    }

    protected virtual void WasPressed(bool pressed) {
        
    }

    // Team button or Box wants to know when someone clicks it. This is what notifies them
    public void HandleOnClick(ButtonSymbol obj) {
        if (OnClick != null) {
            OnClick(this);
        }

        DoClickAction();
    }

    protected virtual void DoClickAction() {
    }

    protected void SetText(string text, int index = 0) {
        var label = gameObject.GetComponent<LabelSymbol>();
        if (label) {
            label.SetText(text, index);
        }
    }

    public virtual void SetSelection(bool selected) {

        Selected = selected;

        if (SelectedEffect) {
            SelectedEffect.enableEmission = selected;
        }

        if (selected) {
            if (Button != null) {
                // A selected button is disabled so it cannot be clicked again until it is
                // deselected.
                Button.Disable();
            }
        }
        else {
            if (Button != null) {
                Button.Enable();
            }
        }

        // Only tweens when a real scale change is configured. A value of 0 or 1 turns the scale
        // effect off.
        if (InternalSelectedScale > 0 && InternalSelectedScale != 1) {
            var scale = Vector3.one;
            if (selected) {
                scale *= InternalSelectedScale;
            }
            TweenScale.Begin(gameObject, InternalSelectedScaleDuration, scale).method = UITweener.Method.EaseInOut;
        }
    }

    public virtual bool CanDeploy() {
        return true;
    }

    public virtual void SetDragging(bool dragging) {
    }

    // Are we dragging from the team button or box?
    // If we are, then don't return a result if we are blocked by our own button.
    // Otherwise we can't drag.
    // If we aren't dragging, we don't care if we are blocked by our own stuff.
    public bool DeployBlockedByUI(bool allowSelf) {
        // The deploy counts as blocked when the touch is over UI. A cancel button always blocks.
        // Another deploy button always blocks, and this button blocks only when allowSelf is
        // false.
        if (RootUI.IsTouchBlockedByUI(false)) {
            var currentButton = UICamera.hoveredObject;
            if (currentButton != null) {

                // make sure this isn't a cancel button
                DeployCancelButton cancelButton = currentButton.GetComponentInChildren<DeployCancelButton>();
                if (cancelButton != null) {
                    return true;
                }

                BattleDeployButton deployButton = currentButton.GetComponentInChildren<BattleDeployButton>();
                if (deployButton == null) {
                    // make sure this isn't on a child of the deploy button
                    deployButton = currentButton.GetComponentInParent<BattleDeployButton>();
                }

                if (deployButton != null) {
                    if (!allowSelf || deployButton != this) {
                        return true;
                    }
                }
                else {
                    return true;
                }
            }
        }
        return false;
    }

    private void CalculateOffsets() {
       
    }
}
