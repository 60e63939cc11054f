using UnityEngine;

/// <summary>
/// Builds textures from the raw JPEG data that resource links carry. JPEG has no alpha channel,
/// so a texture that needs one ships a second, grey JPEG whose brightness is the alpha.
/// </summary>
public static class TextureUtils
{
	/// <summary>
	/// Decodes the link's JPEG (combined with its alpha JPEG when it has one) into a texture with
	/// the link's wrap mode. Null when the data cannot be decoded.
	/// </summary>
	public static Texture2D CreateTexture2D(ResourceLink link, string name)
	{
		Texture2D texture = DecodeJpeg(link.JpegData, name);
		if (texture == null) {
			return null;
		}

		if (link.AlphaJpegData != null && link.AlphaJpegData.Length > 0) {
			Texture2D alpha = DecodeJpeg(link.AlphaJpegData, name + "-alpha");
			if (alpha == null) {
				Object.Destroy(texture);
				return null;
			}
			Texture2D combined = CombineTexture2D(texture, alpha);
			Object.Destroy(texture);
			Object.Destroy(alpha);
			texture = combined;
			texture.name = name;
		}

		texture.wrapMode = link.JpegWrapMode;
		return texture;
	}

	/// <summary>
	/// A new texture the size of the colour texture, with its colours and with the alpha texture's
	/// brightness (its red channel) as alpha. An alpha texture of another size is scaled to fit.
	/// </summary>
	public static Texture2D CombineTexture2D(Texture2D color, Texture2D alpha)
	{
		int width = color.width;
		int height = color.height;
		Color32[] colorPixels = color.GetPixels32();
		Color32[] alphaPixels = alpha.GetPixels32();
		int alphaWidth = alpha.width;
		int alphaHeight = alpha.height;

		var result = new Color32[width * height];
		for (int y = 0; y < height; y++) {
			int ay = alphaHeight > 0 ? y * alphaHeight / height : 0;
			for (int x = 0; x < width; x++) {
				int ax = alphaWidth > 0 ? x * alphaWidth / width : 0;
				Color32 c = colorPixels[y * width + x];
				byte a = alphaPixels.Length > 0 ? alphaPixels[ay * alphaWidth + ax].r : (byte)255;
				result[y * width + x] = new Color32(c.r, c.g, c.b, a);
			}
		}

		var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
		texture.name = color.name + "-withalpha";
		texture.wrapMode = color.wrapMode;
		texture.SetPixels32(result);
		texture.Apply();
		return texture;
	}

	static Texture2D DecodeJpeg(byte[] data, string name)
	{
		if (data == null || data.Length == 0) {
			return null;
		}
		var texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
		if (!texture.LoadImage(data)) {
			Object.Destroy(texture);
			return null;
		}
		texture.name = name;
		return texture;
	}
}
