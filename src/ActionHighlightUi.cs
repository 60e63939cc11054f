using UnityEngine;

/// <summary>
/// Registers its object with the highlights manager under a key, so a tutorial step that names the
/// key can point at it. The key goes when the object does. The type and offset say how the
/// tutorial's pointer is drawn over it.
/// </summary>
public class ActionHighlightUi : MonoBehaviour
{
	public ActionHighlightType HighlightType;
	public Vector3 HighlightOffset;

	public string HighlightKey { get; private set; }

	public void SetHighlightKey(string key)
	{
		if (!string.IsNullOrEmpty(HighlightKey) && HighlightKey != key && HighlightsManager.GetObjectForKey(HighlightKey) == gameObject)
		{
			HighlightsManager.SetHighlightKeyForObject(null, HighlightKey);
		}
		HighlightKey = key;
		HighlightsManager.SetHighlightKeyForObject(gameObject, key);
	}

	private void OnDestroy()
	{
		if (!string.IsNullOrEmpty(HighlightKey) && HighlightsManager.GetObjectForKey(HighlightKey) == gameObject)
		{
			HighlightsManager.SetHighlightKeyForObject(null, HighlightKey);
		}
	}
}
