// Stand-in for UnityEngine (outside code): a mesh asset (art: a blank placeholder, so its bounds
// are empty).
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Bounds bounds;
    }
}
