// Stand-in for UnityEngine (outside code): an immediate-mode GUI style; kept, never drawn.
namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public FontStyle fontStyle;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) { return; }
            name = other.name;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
        }

        /// <summary>A style named by a string is the current skin's style of that name.</summary>
        public static implicit operator GUIStyle(string str)
        {
            return GUI.skin.GetStyle(str);
        }
    }
}
