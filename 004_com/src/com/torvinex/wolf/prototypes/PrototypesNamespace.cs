namespace com.torvinex.wolf.prototypes
{
	/// <summary>
	/// Home of the game's prototype features, imported by the squad widgets (ShuttleWidget,
	/// TroopSelectorDraggableTroop). No type of the namespace is in use yet; this one only lets the
	/// using directives of its importers resolve.
	/// </summary>
	internal static class PrototypesNamespace
	{
	}
}
