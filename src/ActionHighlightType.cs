/// <summary>
/// How the tutorial points at a highlighted piece of interface.
/// </summary>
public enum ActionHighlightType
{
	DownArrow,
}
