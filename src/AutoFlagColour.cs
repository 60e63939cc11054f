using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Tints widgets with the colours of a flag: the first group with its background colour, the
/// second with its foreground colour, and the complement groups with the opposite colours, for
/// text or marks that must stand out on the flag.
/// </summary>
public class AutoFlagColour : MonoBehaviour
{
	[SerializeField]
	private UIWidget[] colour1 = new UIWidget[0];
	[SerializeField]
	private UIWidget[] colour2 = new UIWidget[0];
	[SerializeField]
	private UIWidget[] complementColour1 = new UIWidget[0];
	[SerializeField]
	private UIWidget[] complementColour2 = new UIWidget[0];

	/// <summary>
	/// The colours of the alliance's flag; an alliance without one leaves the widgets as they are.
	/// </summary>
	public void Setup(Alliance alliance)
	{
		AllianceFlag flag = alliance == null ? null : alliance.Info.Flag;
		if (flag == null) {
			return;
		}
		Setup(CmsConverter.ParseColor(flag.background == null ? null : flag.background.colour),
			CmsConverter.ParseColor(flag.foreground == null ? null : flag.foreground.colour));
	}

	public void Setup(Color colour1, Color colour2)
	{
		SetWidgetsColour(this.colour1, colour1);
		SetWidgetsColour(this.colour2, colour2);
		SetWidgetsComplementColour(complementColour1, colour1);
		SetWidgetsComplementColour(complementColour2, colour2);
	}

	/// <summary>
	/// Each widget takes the colour; its own alpha is kept.
	/// </summary>
	public static void SetWidgetsColour(UIWidget[] widgets, Color colour)
	{
		if (widgets == null) {
			return;
		}
		foreach (UIWidget widget in widgets) {
			if (widget != null) {
				widget.color = new Color(colour.r, colour.g, colour.b, widget.color.a);
			}
		}
	}

	/// <summary>
	/// Each widget takes the complement of the colour (every channel inverted); its own alpha is
	/// kept.
	/// </summary>
	public static void SetWidgetsComplementColour(UIWidget[] widgets, Color colour)
	{
		SetWidgetsColour(widgets, new Color(1f - colour.r, 1f - colour.g, 1f - colour.b, colour.a));
	}
}
