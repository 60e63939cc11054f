// Stand-in for UnityEngine (outside code): ray casts against the enabled colliders of active
// objects (box colliders have shape); no simulation.
namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest hit on a layer in layerMask ("Ignore Raycast" is left out by default).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider)))
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) { continue; }
                RaycastHit hit;
                if (collider.Raycast(ray, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }
}
