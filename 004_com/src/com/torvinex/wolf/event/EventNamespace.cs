namespace com.torvinex.wolf.@event
{
	/// <summary>
	/// Home of the game's events, imported by BaseDraggableTroop. No type of the namespace is in
	/// use yet; this one only lets the using directives of its importers resolve.
	/// </summary>
	internal static class EventNamespace
	{
	}
}
