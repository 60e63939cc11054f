// Stand-in for UnityEngine (outside code): a controller that swaps clips in another one.
namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }
}
