// Stand-in for UnityEngine (outside code): the immediate-mode GUI. Nothing is drawn and no
// button is ever pressed.
namespace UnityEngine
{
    public static class GUI
    {
        static GUISkin currentSkin;

        public static GUISkin skin
        {
            get { return currentSkin ?? (currentSkin = ScriptableObject.CreateInstance<GUISkin>()); }
            set { currentSkin = value; }
        }

        public static void Label(Rect position, string text) { }

        public static void Label(Rect position, string text, GUIStyle style) { }

        public static bool Button(Rect position, string text) { return false; }
    }
}
