// Stand-in for UnityEngine (outside code): a parameter that an animator controller declares.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name { get; set; }

        public AnimatorControllerParameterType type { get; set; }
    }
}
