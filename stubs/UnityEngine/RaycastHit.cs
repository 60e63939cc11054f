// Stand-in for UnityEngine (outside code): where a ray met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }

        public Vector3 point { get; set; }

        public float distance { get; set; }

        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }
}
