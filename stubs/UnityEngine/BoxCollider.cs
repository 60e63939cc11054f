// Stand-in for UnityEngine (outside code): a box-shaped collider in its Transform's space.
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>The ray is taken into the box's local space and met with the box's slabs.</summary>
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Transform t = transform;
            Vector3 origin = t.InverseTransformPoint(ray.origin);
            Vector3 direction = t.InverseTransformPoint(ray.origin + ray.direction) - origin;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Axis(origin, axis), d = Axis(direction, axis), lo = Axis(min, axis), hi = Axis(max, axis);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) { return false; }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside the box hits where it leaves, at the far face, while
            // Unity's raycasts don't report a collider the ray starts inside.
            float along = near >= 0f ? near : far;
            if (near > far || along < 0f) { return false; }
            Vector3 point = t.TransformPoint(origin + direction * along);
            float distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance) { return false; }
            hit = new RaycastHit { collider = this, point = point, distance = distance };
            return true;
        }

        static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
    }
}
