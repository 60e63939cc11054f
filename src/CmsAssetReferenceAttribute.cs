using System;

/// <summary>
/// Marks a string field that holds the id of a content asset: the type of asset it names and a
/// pattern its file path must match (e.g. only .jpg files), so editors and checks can tell a valid
/// reference from a stray id.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class CmsAssetReferenceAttribute : Attribute
{
	public Type AssetType { get; private set; }

	public string PathPattern { get; private set; }

	public CmsAssetReferenceAttribute(Type assetType, string pathPattern)
	{
		AssetType = assetType;
		PathPattern = pathPattern;
	}
}
