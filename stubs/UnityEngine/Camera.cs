// Stand-in for UnityEngine (outside code): a perspective camera. It keeps its settings and works
// out the real projection between world, viewport and screen; it draws nothing.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Vertical field of view, in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType(typeof(Camera)))
                {
                    if (camera.enabled && camera.gameObject.CompareTag("MainCamera")) { return camera; }
                }
                return null;
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }

        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        /// <summary>World to camera space, which looks down -z as in Unity.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f))
                    * Matrix4x4.Inverse(Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one));
            }
        }

        public Matrix4x4 cameraToWorldMatrix { get { return Matrix4x4.Inverse(worldToCameraMatrix); } }

        /// <summary>Nothing is drawn.</summary>
        public void Render()
        {
        }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        /// <summary>(0,0) bottom left to (1,1) top right; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = TanHalfFov;
            if (local.z == 0f) { return new Vector3(0.5f, 0.5f, 0f); }
            return new Vector3(local.x / (local.z * tan * aspect) * 0.5f + 0.5f, local.y / (local.z * tan) * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 direction = ViewportDirection(position.x, position.y);
            return transform.position + transform.rotation * (direction * position.z);
        }

        /// <summary>From the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 direction = transform.rotation * ViewportDirection(position.x, position.y);
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0f));
        }

        /// <summary>In camera-local space (forward +z), scaled so z is 1.</summary>
        Vector3 ViewportDirection(float x, float y)
        {
            float tan = TanHalfFov;
            return new Vector3((2f * x - 1f) * tan * aspect, (2f * y - 1f) * tan, 1f);
        }
    }
}
