// Stand-in for UnityEngine (outside code): geometry helpers: a camera's view frustum as planes.
using System;

namespace UnityEngine
{
    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far planes, normals pointing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 eye = t.position, forward = t.forward, up = t.up, right = t.right;
            float tanV = (float)Math.Tan(camera.fieldOfView * Math.PI / 360.0);
            float tanH = tanV * camera.aspect;
            return new[]
            {
                new Plane((forward * tanH + right).normalized, eye),
                new Plane((forward * tanH - right).normalized, eye),
                new Plane((forward * tanV + up).normalized, eye),
                new Plane((forward * tanV - up).normalized, eye),
                new Plane(forward, eye + forward * camera.nearClipPlane),
                new Plane(-forward, eye + forward * camera.farClipPlane),
            };
        }
    }
}
