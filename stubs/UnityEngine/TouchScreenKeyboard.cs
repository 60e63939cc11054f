// Stand-in for UnityEngine (outside code): the on-screen keyboard's settings, kept.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
    }
}
