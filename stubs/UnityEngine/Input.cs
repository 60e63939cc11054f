// Stand-in for UnityEngine (outside code): pointer and touch input. The host has no mouse, touch
// screen or axes, so nothing is ever pressed or touched.
namespace UnityEngine
{
    public static class Input
    {
        public static bool mousePresent { get { return false; } }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        /// <summary>The host has no accelerometer either: the reading is zero.</summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }

        public static bool GetMouseButtonUp(int button) { return false; }

        public static int touchCount { get { return 0; } }

        public static Touch[] touches { get { return new Touch[0]; } }

        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetKeyDown(KeyCode key) { return false; }
    }
}
