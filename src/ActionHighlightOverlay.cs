using System;
using UnityEngine;

/// <summary>
/// A marker the tutorial puts over something the player should look at: a thing in the world (an
/// entity, or a place) or a piece of the interface. It stays until it is hidden, until its
/// LifeLeft runs out when that is set, or, for a marker put up by an action, until the context is
/// next evaluated.
/// </summary>
public class ActionHighlightOverlay : MonoBehaviour
{
	public const string PrefabPath = "UI/tutorial/ActionHighlightOverlay";

	/// <summary>
	/// Seconds until the marker hides itself; 0 (as made) keeps it up until Hide.
	/// </summary>
	public float LifeLeft;

	/// <summary>
	/// The marker hides when the tutorial's context is evaluated again after it was put up.
	/// </summary>
	public bool HideOnContextInvalidation;

	private TileEntity entity;
	private Vector3 worldPosition;
	private Vector3 offset;
	private GameObject uiTarget;
	private bool inWorld;
	private DateTime shownAt;

	/// <summary>
	/// A marker over the entity, raised by offset (in view units).
	/// </summary>
	public static ActionHighlightOverlay CreateForWorld(TileEntity entity, Vector3 offset)
	{
		ActionHighlightOverlay overlay = CreateForWorld(entity == null ? Vector3.zero : entity.ViewPosition + offset);
		overlay.entity = entity;
		overlay.offset = offset;
		return overlay;
	}

	/// <summary>
	/// A marker over a place of the world, given in view coordinates.
	/// </summary>
	public static ActionHighlightOverlay CreateForWorld(Vector3 viewPosition)
	{
		ActionHighlightOverlay overlay = Create(WorldView.Current ? WorldView.Current.OverlayUi.gameObject : null);
		overlay.inWorld = true;
		overlay.worldPosition = viewPosition;
		overlay.UpdatePosition();
		return overlay;
	}

	/// <summary>
	/// A marker over a piece of the interface, moved by offset (in interface units).
	/// </summary>
	public static ActionHighlightOverlay CreateForUi(GameObject target, Vector3 offset)
	{
		ActionHighlightOverlay overlay = Create(null);
		overlay.uiTarget = target;
		overlay.offset = offset;
		overlay.UpdatePosition();
		return overlay;
	}

	/// <summary>
	/// Made from the marker prefab, or bare when there is none, so callers always get a marker.
	/// </summary>
	static ActionHighlightOverlay Create(GameObject parent)
	{
		if (parent == null && RootUI.Exists) {
			parent = RootUI.Instance.gameObject;
		}
		GameObject prefab = Resources.Load(PrefabPath) as GameObject;
		GameObject go;
		if (prefab != null && parent != null) {
			go = NGUITools.AddChild(parent, prefab);
		} else {
			go = parent != null ? NGUITools.AddChild(parent) : new GameObject();
			go.name = "ActionHighlightOverlay";
		}
		ActionHighlightOverlay overlay = NGUITools.AddMissingComponent<ActionHighlightOverlay>(go);
		overlay.shownAt = ServerTime.Instance.GetCurrentTime();
		return overlay;
	}

	public void Hide()
	{
		if (this) {
			Destroy(gameObject);
		}
	}

	private void LateUpdate()
	{
		if (LifeLeft > 0f) {
			LifeLeft -= Time.deltaTime;
			if (LifeLeft <= 0f) {
				Hide();
				return;
			}
		}
		if (HideOnContextInvalidation && Session.Exists && Session.Instance.Context.lastInvalidatedAt > shownAt) {
			Hide();
			return;
		}
		// A marker whose interface target has gone goes with it.
		if (!inWorld && uiTarget == null) {
			Hide();
			return;
		}
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (inWorld) {
			if (entity != null) {
				worldPosition = entity.ViewPosition + offset;
			}
			Camera camera = WorldView.Current && WorldView.Current.Camera ? WorldView.Current.Camera.theCamera : Camera.main;
			if (camera && RootUI.Exists) {
				Vector3 screen = camera.WorldToScreenPoint(worldPosition);
				transform.position = RootUI.Instance.transform.TransformPoint(RootUI.Instance.ScreenPositionToUIPosition(screen));
			}
		} else if (uiTarget != null) {
			transform.position = uiTarget.transform.position;
			transform.localPosition += offset;
		}
	}
}
