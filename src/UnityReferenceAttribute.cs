using System;

/// <summary>
/// Marks a serialized string field as the id of an item of one of the configs, e.g.
/// [UnityReference("langConfig", "Translation")] for a translation key, so that the editor can
/// offer the items of that type to pick from.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class UnityReferenceAttribute : Attribute
{
	public string ConfigName { get; private set; }

	public string TypeName { get; private set; }

	public UnityReferenceAttribute(string configName, string typeName)
	{
		ConfigName = configName;
		TypeName = typeName;
	}
}
