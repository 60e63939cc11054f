// Stand-in for UnityEngine (outside code): a material that keeps the texture it is given; it shades nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }
}
