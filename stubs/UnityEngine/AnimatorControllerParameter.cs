// Stand-in for UnityEngine (outside code): a parameter that an animator controller declares.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name;

        public AnimatorControllerParameterType type;
    }
}
