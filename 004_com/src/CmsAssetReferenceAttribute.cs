using System;

/// <summary>
/// Marks a string field that holds the id of an asset from the content system: the type of asset
/// it must be, and a pattern its file name must match (e.g. only JPEG textures).
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class CmsAssetReferenceAttribute : Attribute
{
	public readonly Type AssetType;
	public readonly string FileNamePattern;

	public CmsAssetReferenceAttribute(Type assetType, string fileNamePattern = null)
	{
		AssetType = assetType;
		FileNamePattern = fileNamePattern;
	}

}
