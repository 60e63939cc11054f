/*
 * Moves its own transform inside DragRange, following the pointer while the drag tab is held. The
 * AnchorValue setter clamps and truncates positions and leaves zero-size axes untouched. Pressing
 * the tab records the start point and anchor, Update tracks the pointer and a rough velocity, and
 * releasing raises EndedDragging. Tweens drive AnchorValue by name through HOTween.
 */
using UnityEngine;
using Holoville.HOTween;

// Drag sliders for 2D user interfaces.
public class DragSlider : MonoBehaviour {
	public EaseType DefaultEaseType = EaseType.EaseOutCirc;
	public Collider Dragger;
	/// <summary>
	/// Expressed in local-position units; a zero width locks x and a zero height locks y.
	/// </summary>
	public Rect DragRange;

	private Vector3 dragStartPosition;
	private Vector2 dragStartAnchor;

	public bool Dragging { get; private set; }
	public Vector2 EstimatedVelocity { get; private set; }
	public event System.Action StartedDragging;
	public event System.Action EndedDragging;
	public event System.Action ClickedDrag;

	public void Awake() {
		// Only respond to clicking the drag tab
		if(Dragger) {
			ButtonSymbolMessage msg = Dragger.gameObject.AddComponent<ButtonSymbolMessage>();
			msg.OnPressAction = OnDragTapPressed;
			msg.OnClickAction = OnDragTapClicked;
		}
	}

	public void Update() {
		if(Dragging) {
			// The velocity decays by 0.2 per frame and gains 0.3 of each frame's movement. A
			// steady 10 units per frame settles at 3.75, since v = 0.2v + 3.
			EstimatedVelocity *= 0.2f;
			Vector3 offsetInUi = RootUI.Instance.ScreenPositionToUIPosition(Input.mousePosition);
			// The pointer offset since the press is added to the anchor at press time, so the
			// slider keeps the grab offset instead of jumping to the pointer.
			Vector3 delta = offsetInUi-dragStartPosition;
			delta.x += dragStartAnchor.x;
			delta.y += dragStartAnchor.y;
			Vector2 dragged = new Vector2(delta.x, delta.y);
			EstimatedVelocity += (dragged-AnchorValue)*0.3f;
			AnchorValue = dragged;
		}
	}

	public void AnimateToAnchor(Vector2 value, float seconds = 0.5f, System.Action callback = null) {
		
		// Earlier tweens on this slider are killed first so two animations can't fight over
		// AnchorValue.
		HOTween.Kill(this);
		TweenParms parms = new TweenParms();
		// The tween writes through the AnchorValue setter by property name, so clamping and int
		// truncation apply to every animated frame.
		parms.NewProp("AnchorValue", value);
		parms.Ease(DefaultEaseType);
		if(callback != null) {
			parms.OnComplete(delegate(TweenEvent p_callbackData){
				callback();
			});
		}
		HOTween.To(this, seconds, parms);
	}

	public void AnimateToTop(float seconds, System.Action callback = null) {
		AnimateToAnchor(new Vector2(0, DragRange.yMax), seconds, callback);
	}

	public void AnimateToBottom(float seconds, System.Action callback = null) {
		AnimateToAnchor(new Vector2(0, DragRange.yMin), seconds, callback);
	}

	public void SetToBottom() {
		AnchorValue = new Vector2(0, DragRange.yMin);
	}

	public Vector2 AnchorValue {
		get {
			Vector3 localPos = transform.localPosition;
			// Axes with a zero range report 0 regardless of the transform.
			return new Vector2(DragRange.width == 0 ? 0 : localPos.x, DragRange.height == 0 ? 0 : localPos.y);
		}
		set {
			Vector3 localPos = transform.localPosition;
			// The cast truncates toward zero, so 12.7 becomes 12 and -3.4 becomes -3.
			int newX = (int)Mathf.Clamp(value.x, DragRange.xMin, DragRange.xMax);
			int newY = (int)Mathf.Clamp(value.y, DragRange.yMin, DragRange.yMax);
			if(DragRange.width != 0) {
				localPos.x = newX;
			}
			if(DragRange.height != 0) {
				localPos.y = newY;
			}
			transform.localPosition = localPos;
		}
	}

	private void OnDragTapPressed(bool pressed) {
		Dragging = pressed;
		if(pressed) {
			// The Vector3 converts to (1, 1), dropping z.
			EstimatedVelocity = 1f*Vector3.one;
			dragStartPosition = RootUI.Instance.ScreenPositionToUIPosition(Input.mousePosition);
			dragStartAnchor = AnchorValue;
			if(StartedDragging != null) {
				StartedDragging();
			}
		} else {
			if(EndedDragging != null) {
				EndedDragging();
			}
		}
	}

	private void OnDragTapClicked() {
		if(ClickedDrag != null) {
			ClickedDrag();
		}
	}
}
