// Stand-in for UnityEngine (outside code): a shape that rays can hit.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>The nearest hit within maxDistance along the ray, in world space.</summary>
        internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            return false;
        }
    }
}
