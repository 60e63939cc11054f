// Stand-in for UnityEngine (outside code): draws a skinned (animated) mesh; it keeps its mesh and
// draws nothing.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }
}
