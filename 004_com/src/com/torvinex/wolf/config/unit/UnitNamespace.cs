namespace com.torvinex.wolf.config.unit
{
	/// <summary>
	/// Home of the unit config, imported by BioInfoBox and BasicToolTip. No type of the namespace
	/// is in use yet; this one only lets the using directives of its importers resolve.
	/// </summary>
	internal static class UnitNamespace
	{
	}
}
