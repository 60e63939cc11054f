// Stand-in for UnityEngine (outside code): pointer and touch input. The host has no mouse, touch
// screen or axes, so nothing is pressed or touched but the taps a test plays (Tap).
namespace UnityEngine
{
    public static class Input
    {
        static Vector3 pointer;
        static int downFrame = -1;
        static int upFrame = -1;

        public static bool mousePresent { get { return false; } }

        /// <summary>Where the last tap played was, in screen pixels.</summary>
        public static Vector3 mousePosition { get { return pointer; } }

        /// <summary>The host has no accelerometer either: the reading is zero.</summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return button == 0 && Time.frameCount >= downFrame && Time.frameCount < upFrame; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == downFrame; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == upFrame; }

        /// <summary>
        /// Plays a tap of the first button at a screen point: pressed in the next frame, let go in
        /// the one after.
        /// </summary>
        public static void Tap(Vector3 screenPosition)
        {
            pointer = screenPosition;
            downFrame = Time.frameCount + 1;
            upFrame = Time.frameCount + 2;
        }

        internal static void Reset()
        {
            pointer = Vector3.zero;
            downFrame = upFrame = -1;
        }

        public static int touchCount { get { return 0; } }

        public static Touch[] touches { get { return new Touch[0]; } }

        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetKeyDown(KeyCode key) { return false; }
    }
}
