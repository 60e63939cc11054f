using UnityEngine;

namespace VoidCore.Model
{
	/// <summary>
	/// Bakes a texture through a mask into a new texture, so a masked image (a round flag, an
	/// avatar in a frame) costs one plain texture to draw.
	/// </summary>
	public static class UiMaskBakeUtil
	{
		/// <summary>
		/// The source drawn with the mask material, its "_MaskTex" set to the mask, at the mask's
		/// size. The render target active before is put back.
		/// </summary>
		public static Texture2D ApplyMask(Texture source, Texture2D mask, Material maskMaterial)
		{
			int width = mask.width;
			int height = mask.height;
			Material material = new Material(maskMaterial);
			material.SetTexture("_MaskTex", mask);

			RenderTexture current = RenderTexture.active;
			RenderTexture target = RenderTexture.GetTemporary(width, height, 0);
			RenderTexture.active = target;
			Graphics.Blit(source, target, material);

			Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, false);
			result.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			result.Apply();
			result.name = (source == null ? "null" : source.name) + "-masked";

			RenderTexture.active = current;
			RenderTexture.ReleaseTemporary(target);
			Object.Destroy(material);
			return result;
		}
	}
}
