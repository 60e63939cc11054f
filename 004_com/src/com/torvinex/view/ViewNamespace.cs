namespace com.torvinex.view
{
	/// <summary>
	/// Home of the studio's view helpers, imported by WorkshopPrompt. No type of the namespace is
	/// in use yet; this one only lets the using directives of its importers resolve.
	/// </summary>
	internal static class ViewNamespace
	{
	}
}
