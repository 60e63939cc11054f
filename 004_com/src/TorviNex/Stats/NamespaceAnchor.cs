namespace TorviNex.Stats
{
	/// <summary>
	/// Holds no code: it makes the namespace exist for the files that import it, none of whose
	/// missing types belongs to it.
	/// </summary>
	internal static class NamespaceAnchor
	{
	}
}
