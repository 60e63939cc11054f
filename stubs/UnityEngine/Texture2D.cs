// Stand-in for UnityEngine (outside code): an image held in memory as pixels. Nothing is drawn,
// so pixels read back from the screen or a render texture are clear.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            pixelWidth = width;
            pixelHeight = height;
            pixels = new Color32[width * height];
        }

        /// <summary>For Resources.Load of an image (art): a blank placeholder.</summary>
        Texture2D() : this(0, 0) { }

        public void SetPixels32(Color32[] colors)
        {
            pixels = (Color32[])colors.Clone();
        }

        /// <summary>Copies the source rectangle of the active render target (never drawn to, so
        /// clear) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px >= 0 && py >= 0 && px < width && py < height) { pixels[py * width + px] = new Color32(0, 0, 0, 0); }
                }
            }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        /// <summary>Takes a JPEG or PNG file: the texture gets the image's size, read from the
        /// file's header; the pixels are not decoded (art is a blank placeholder), so they stay
        /// clear. False, leaving the texture as it was, for data that is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageHeader.TryReadSize(data, out w, out h)) { return false; }
            pixelWidth = w;
            pixelHeight = h;
            pixels = new Color32[w * h];
            return true;
        }

        /// <summary>Uploads to the GPU; there is none.</summary>
        public void Apply()
        {
        }
    }
}
