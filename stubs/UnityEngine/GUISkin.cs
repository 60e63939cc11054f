// Stand-in for UnityEngine (outside code): the set of immediate-mode GUI styles.
namespace UnityEngine
{
    /// <summary>
    /// GetStyle gives label for unknown or null names, unlike Unity.
    /// </summary>
    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle button = new GUIStyle { name = "button" };

        public GUIStyle GetStyle(string styleName)
        {
            switch ((styleName ?? "").ToLowerInvariant())
            {
                case "box": return box;
                case "button": return button;
                default: return label;
            }
        }
    }
}
