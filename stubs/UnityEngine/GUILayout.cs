// Stand-in for UnityEngine (outside code): the automatic-layout immediate-mode GUI; nothing is drawn.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
    }
}
