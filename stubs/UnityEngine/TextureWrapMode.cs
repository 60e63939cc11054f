// Stand-in for UnityEngine (outside code): how a texture repeats beyond its edges.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }
}
