// Stand-in for UnityEngine (outside code): a texture a camera can draw into. Nothing is drawn;
// it keeps its size, and temporary ones are pooled by size.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();

        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            pixelWidth = width;
            pixelHeight = height;
            this.depth = depth;
            name = "";
        }

        /// <summary>The render target that ReadPixels reads; null is the screen.</summary>
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            lock (pool)
            {
                int index = pool.FindIndex(t => t.width == width && t.height == height && t.depth == depthBuffer);
                if (index >= 0)
                {
                    var texture = pool[index];
                    pool.RemoveAt(index);
                    return texture;
                }
            }
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) { return; }
            lock (pool) { pool.Add(temp); }
        }

        public void DiscardContents()
        {
        }

        public void Release()
        {
        }
    }
}
