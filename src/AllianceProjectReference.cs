using System;

/// <summary>
/// An alliance project level named by the id of its config, as a map node is set up in the editor.
/// </summary>
[Serializable]
public class AllianceProjectReference
{
	public string id = string.Empty;
}
