using UnityEngine;

/// <summary>
/// A symbol holding up to several labels, addressed by index: the first is the main text, the
/// second and third are set through SetText2 and SetText3.
/// </summary>
public class LabelSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UILabel[] InternalLabels = new UILabel[0];

	/// <summary>
	/// The label at index; null when the symbol has no label there.
	/// </summary>
	public UILabel GetLabel(int index)
	{
		if (InternalLabels == null || index < 0 || index >= InternalLabels.Length) {
			return null;
		}
		return InternalLabels[index];
	}

	/// <summary>
	/// The text of the label at index; null when there is no such label.
	/// </summary>
	public string GetText(int index)
	{
		UILabel label = GetLabel(index);
		return label != null ? label.text : null;
	}

	/// <summary>
	/// Sets the text of the label at index; a missing label is skipped.
	/// </summary>
	public void SetText(string text, int index = 0)
	{
		UILabel label = GetLabel(index);
		if (label != null) {
			label.text = text;
		}
	}

	public void SetText2(string text)
	{
		SetText(text, 1);
	}

	public void SetText3(string text)
	{
		SetText(text, 2);
	}
}
