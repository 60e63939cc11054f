using UnityEngine;

/// <summary>
/// A place on the alliance map that can be lit up to draw the eye, as when its menu is open.
/// </summary>
public class MapNode : MonoBehaviour
{
	/// <summary>
	/// Shown while the node is highlighted.
	/// </summary>
	[SerializeField]
	GameObject highlight;

	public void SetHighlightVisible(bool visible)
	{
		if (highlight != null) {
			highlight.SetActive(visible);
		}
	}
}
