using UnityEngine;

/// <summary>
/// Makes a piece of interface findable by the tutorial: it is registered under its highlight key
/// (see HighlightsManager) for as long as it lives. The type and offset say how the tutorial's
/// pointer is drawn over it.
/// </summary>
public class ActionHighlightUi : MonoBehaviour
{
	public ActionHighlightType HighlightType;
	public Vector3 HighlightOffset;

	string key;

	/// <summary>
	/// Registers this object under the key, in place of the key it had before.
	/// </summary>
	public void SetHighlightKey(string newKey)
	{
		Unregister();
		key = newKey;
		HighlightsManager.SetHighlightKeyForObject(gameObject, key);
	}

	void OnDestroy()
	{
		Unregister();
	}

	void Unregister()
	{
		if (!string.IsNullOrEmpty(key) && HighlightsManager.GetObjectForKey(key) == gameObject)
		{
			HighlightsManager.SetHighlightKeyForObject(null, key);
		}
	}
}
