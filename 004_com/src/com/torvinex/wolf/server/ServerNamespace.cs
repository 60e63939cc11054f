namespace com.torvinex.wolf.server
{
	/// <summary>
	/// Home of the game's server-side model, imported by UpgradedTroopDialog and
	/// UpgradedBuildingDialog. No type of the namespace is in use yet; this one only lets the using
	/// directives of its importers resolve.
	/// </summary>
	internal static class ServerNamespace
	{
	}
}
