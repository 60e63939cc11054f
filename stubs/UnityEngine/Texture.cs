// Stand-in for UnityEngine (outside code): an image asset; it holds no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
