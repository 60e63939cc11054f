namespace Torvinex.Core
{
	/// <summary>
	/// Home of the studio's core framework, imported by TechniqueUpgradeSparkSelect. No type of the
	/// namespace is in use yet; this one only lets the using directives of its importers resolve.
	/// </summary>
	internal static class CoreNamespace
	{
	}
}
