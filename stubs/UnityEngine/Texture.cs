// Stand-in for UnityEngine (outside code): the base of images; it keeps its size.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int pixelWidth;
        internal int pixelHeight;

        public virtual int width
        {
            get { return pixelWidth; }
            set { pixelWidth = value; }
        }

        public TextureWrapMode wrapMode { get; set; }

        public virtual int height
        {
            get { return pixelHeight; }
            set { pixelHeight = value; }
        }
    }
}
