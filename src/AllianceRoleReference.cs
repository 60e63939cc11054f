using System;

/// <summary>
/// An alliance role named by the id of its config, as a map node or portrait is set up in the
/// editor.
/// </summary>
[Serializable]
public class AllianceRoleReference
{
	public string id = string.Empty;
}
