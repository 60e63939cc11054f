// Stand-in for UnityEngine (outside code): merges static meshes for drawing; nothing is drawn,
// so there is nothing to merge.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
