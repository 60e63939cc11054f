/*
 * Asset loaded from bundles by id, holding an object reference and sprite name, or JPEG colour and
 * alpha bytes with a wrap mode.
 */
using System;
using UnityEngine;

#pragma warning disable 0169 // never used

public sealed class ResourceLink : ScriptableObject
{
	[HideInInspector]
	public UnityEngine.Object Resource;
	[HideInInspector]
	public string SpriteName;

	[HideInInspector]
	public byte[] JpegData;
	[HideInInspector]
	public byte[] AlphaJpegData;
	[HideInInspector]
	public TextureWrapMode JpegWrapMode;

	/// <summary>
	/// Case-insensitive extension check; a null path throws.
	/// </summary>
	public static bool IsJpeg( string filePath )
	{
		return filePath.ToLower().EndsWith(".jpg") || filePath.ToLower().EndsWith(".jpeg");
	}
}
