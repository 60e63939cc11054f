using UnityEngine;

/// <summary>
/// Puts the translation of Key into the label on the same object as soon as the object is made,
/// so that code filling the label afterwards (with Key and arguments of its own) has the last
/// word.
/// </summary>
public class LocaliseLabel : MonoBehaviour
{
	public string Key;

	void Awake()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(Key)) {
			label.text = Lang.Tran(Key);
		}
	}
}
