using UnityEngine;

/// <summary>
/// A button of the game's interface that the tutorial can point at: it is registered under a
/// highlight key through the ActionHighlightUi on its object.
/// </summary>
public class WolfButton : MonoBehaviour
{
	public void SetHighlightKey(string key)
	{
		NGUITools.AddMissingComponent<ActionHighlightUi>(gameObject).SetHighlightKey(key);
	}
}
