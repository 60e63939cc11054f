using System;
using UnityEngine;

/// <summary>
/// Fonts to use in place of the game's own for a language they cannot draw (Japanese): Replace
/// swaps them in on every label, and keeps swapping them in on labels made later in the run.
/// </summary>
public class FontReplacementSet : MonoBehaviour
{
	[Serializable]
	public class FontReplacement
	{
		public Font original;
		public Font replacement;
	}

	[SerializeField] FontReplacement[] replacements = new FontReplacement[0];

	bool active;

	public void Replace()
	{
		active = true;
		DontDestroyOnLoad(gameObject);
		ReplaceOnAllLabels();
	}

	void LateUpdate()
	{
		if (active) {
			ReplaceOnAllLabels();
		}
	}

	void ReplaceOnAllLabels()
	{
		foreach (var label in FindObjectsOfType<UILabel>()) {
			foreach (var r in replacements) {
				if (r != null && r.original != null && label.trueTypeFont == r.original) {
					label.trueTypeFont = r.replacement;
				}
			}
		}
	}
}
