using UnityEngine;

/// <summary>
/// A line of text with an icon inside it: left text, icon, right text, laid out left to right
/// with Spacing between them. Parts that are hidden or have no text take no room.
/// </summary>
public class InlineIconSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UILabel InternalLeftLabel;
	[SymbolInternal]
	public UISprite InternalIconSprite;
	[SymbolInternal]
	public UILabel InternalRightLabel;
	[SymbolInternal]
	public float Spacing = 4f;

	public void SetLeftText(string text)
	{
		if (InternalLeftLabel != null) {
			InternalLeftLabel.text = text;
		}
		Reposition();
	}

	public void SetRightText(string text)
	{
		if (InternalRightLabel != null) {
			InternalRightLabel.text = text;
		}
		Reposition();
	}

	/// <summary>
	/// Places the parts one after the other from the symbol's origin, each by its width.
	/// </summary>
	public void Reposition()
	{
		float x = 0f;
		x = Place(InternalLeftLabel, x);
		x = Place(InternalIconSprite, x);
		Place(InternalRightLabel, x);
	}

	float Place(UIWidget widget, float x)
	{
		if (widget == null || !widget.gameObject.activeSelf) {
			return x;
		}
		UILabel label = widget as UILabel;
		if (label != null && string.IsNullOrEmpty(label.text)) {
			return x;
		}
		Transform t = widget.transform;
		Vector3 position = t.localPosition;
		t.localPosition = new Vector3(x, position.y, position.z);
		return x + widget.width + Spacing;
	}
}
