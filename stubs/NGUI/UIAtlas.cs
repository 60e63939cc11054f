// Stand-in for NGUI (outside code): UIAtlas, a material and the list of named sprites cut from its texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value ?? new List<UISpriteData>(); }
	}

	/// <summary>The material's main texture; null without a material.</summary>
	public Texture texture
	{
		get { return material != null ? material.mainTexture : null; }
	}

	/// <summary>The sprite with that name; null when the atlas has none.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		foreach (UISpriteData sd in mSprites)
		{
			if (sd != null && sd.name == name)
			{
				return sd;
			}
		}
		return null;
	}
}
