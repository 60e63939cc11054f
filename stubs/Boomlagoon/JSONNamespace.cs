// Stand-in for Boomlagoon JSON (outside code): the namespace only; nothing of the library is called.
namespace Boomlagoon.JSON
{
	/// <summary>
	/// No type of the library is in use; this one only lets the using directive of
	/// TechniqueUpgradeSparkSelect resolve.
	/// </summary>
	public static class JSONNamespace
	{
	}
}
