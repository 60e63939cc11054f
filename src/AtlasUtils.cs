using UnityEngine;

/// <summary>
/// Makes atlases at run time, for sprites whose picture is a texture of its own.
/// </summary>
public static class AtlasUtils
{
	/// <summary>
	/// An atlas holding the whole texture as one sprite named spriteName, on a new object of that
	/// name under rootObject. It draws with a copy of mat (the plain UI material when mat is
	/// null) showing the texture, so the material given is left unchanged.
	/// </summary>
	public static UIAtlas CreateAtlasForTexture(Texture texture, string spriteName, Material mat, Transform rootObject)
	{
		GameObject go = new GameObject(spriteName);
		if (rootObject != null) {
			go.transform.parent = rootObject;
		}
		UIAtlas atlas = go.AddComponent<UIAtlas>();
		Material material = mat != null ? new Material(mat) : new Material(Shader.Find("Unlit/Transparent Colored"));
		material.mainTexture = texture;
		atlas.spriteMaterial = material;

		UISpriteData sprite = new UISpriteData();
		sprite.name = spriteName;
		sprite.width = texture != null ? texture.width : 0;
		sprite.height = texture != null ? texture.height : 0;
		atlas.spriteList.Add(sprite);
		return atlas;
	}
}
