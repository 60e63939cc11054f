// Stand-in for UnityEngine (outside code): draws a MeshFilter's mesh; it draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
