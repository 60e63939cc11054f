using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Names the parts of the interface that the tutorial may point at. A button registers itself
/// under a key (e.g. "battlezone:zone1"); a highlight action then finds it by that key.
/// </summary>
public class HighlightsManager
{
	static readonly Dictionary<string, GameObject> objectsByKey = new Dictionary<string, GameObject>();

	public static void SetHighlightKeyForObject(GameObject go, string key)
	{
		if (string.IsNullOrEmpty(key)) {
			return;
		}
		if (go == null) {
			objectsByKey.Remove(key);
		} else {
			objectsByKey[key] = go;
		}
	}

	/// <summary>
	/// The live object registered under the key, or null.
	/// </summary>
	public static GameObject GetObjectForKey(string key)
	{
		GameObject go;
		if (key != null && objectsByKey.TryGetValue(key, out go)) {
			if (go != null) {
				return go;
			}
			objectsByKey.Remove(key);
		}
		return null;
	}
}
