using System;
using UnityEngine;

/// <summary>
/// Helpers for the app's own long-lived objects and its place in the store.
/// </summary>
public static class AppUtils
{
	/// <summary>
	/// The component on the app-wide object of that name: found if it is already there, otherwise
	/// created. The object is kept across scene loads.
	/// </summary>
	public static T GetOrCreateStaticGameObject<T>(string name) where T : Component
	{
		var go = GameObject.Find(name);
		if (go == null) {
			go = new GameObject(name);
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		var component = go.GetComponent<T>();
		if (component == null) {
			component = go.AddComponent<T>();
		}
		return component;
	}

	/// <summary>
	/// Destroys a component's whole object, at once outside play mode (where Destroy is not
	/// allowed) and at the end of the frame while playing.
	/// </summary>
	public static void Destroy(Component component)
	{
		if (component == null) {
			return;
		}
		if (Application.isPlaying) {
			UnityEngine.Object.Destroy(component.gameObject);
		} else {
			UnityEngine.Object.DestroyImmediate(component.gameObject);
		}
	}

	/// <summary>
	/// False for a rotation that cannot be used: one with NaN or infinite parts, or all zeros (which
	/// is what an unset Quaternion holds).
	/// </summary>
	public static bool IsValid(Quaternion q)
	{
		if (float.IsNaN(q.x) || float.IsNaN(q.y) || float.IsNaN(q.z) || float.IsNaN(q.w)) {
			return false;
		}
		if (float.IsInfinity(q.x) || float.IsInfinity(q.y) || float.IsInfinity(q.z) || float.IsInfinity(q.w)) {
			return false;
		}
		return q.x != 0f || q.y != 0f || q.z != 0f || q.w != 0f;
	}

	/// <summary>
	/// The development sprint a version belongs to: its second number, so "0.20.0.8935" is sprint
	/// 20. A version that does not have one gives 0.
	/// </summary>
	public static int GetSprintName(string version)
	{
		if (string.IsNullOrEmpty(version)) {
			return 0;
		}
		var parts = version.Split('.');
		int sprint;
		return parts.Length > 1 && int.TryParse(parts[1], out sprint) ? sprint : 0;
	}

	/// <summary>
	/// The config names a page where the player can rate the game.
	/// </summary>
	public static bool HasRateGameURL()
	{
		return !string.IsNullOrEmpty(Config.Globals.rateGameUrl);
	}

	public static void GoToRateGameURL()
	{
		Application.OpenURL(Config.Globals.rateGameUrl);
	}
}
