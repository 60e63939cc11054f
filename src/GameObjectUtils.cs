using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Null-safe helpers for showing, hiding and clearing out parts of the scene. They are extension
/// methods, so a field that may be unset can be used directly: label.SetActiveIfExists(false).
/// </summary>
public static class GameObjectUtils
{
	/// <summary>
	/// Shows or hides the object, when there is one (a destroyed object counts as none).
	/// </summary>
	public static void SetActiveIfExists(this GameObject go, bool active = true)
	{
		if (go != null && go.activeSelf != active) {
			go.SetActive(active);
		}
	}

	/// <summary>
	/// Shows or hides the component's object, when there is one.
	/// </summary>
	public static void SetActiveIfExists(this Component component, bool active = true)
	{
		if (component != null) {
			SetActiveIfExists(component.gameObject, active);
		}
	}

	public static void SetAllActive(bool active, params GameObject[] objects)
	{
		if (objects == null) {
			return;
		}
		foreach (var go in objects) {
			SetActiveIfExists(go, active);
		}
	}

	public static void SetAllActive(bool active, params MonoBehaviour[] behaviours)
	{
		if (behaviours == null) {
			return;
		}
		foreach (var behaviour in behaviours) {
			SetActiveIfExists(behaviour, active);
		}
	}

	/// <summary>
	/// Destroys every child of the object; with immediate, at once rather than at the end of the
	/// frame (so a grid refilled in the same frame does not count the old children).
	/// </summary>
	public static void DestroyChildren(this GameObject go, bool immediate = false)
	{
		if (go == null) {
			return;
		}
		var children = new List<GameObject>();
		foreach (Transform child in go.transform) {
			children.Add(child.gameObject);
		}
		foreach (var child in children) {
			if (immediate) {
				child.transform.parent = null;
				Object.DestroyImmediate(child);
			} else {
				Object.Destroy(child);
			}
		}
	}

	public static void DestroyChildren(this Component component, bool immediate = false)
	{
		if (component != null) {
			DestroyChildren(component.gameObject, immediate);
		}
	}

	/// <summary>
	/// Destroys an object that the code made (a material, a render texture, an atlas), if there is
	/// one.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) {
			return;
		}
		if (Application.isPlaying) {
			Object.Destroy(obj);
		} else {
			Object.DestroyImmediate(obj);
		}
	}
}
