// Stand-in for UnityEngine (outside code): a controller that swaps clips in another one; its
// layers and states are those of the controller it overrides.
namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        internal override int LayerCount { get { return runtimeAnimatorController == null ? 1 : runtimeAnimatorController.LayerCount; } }

        internal override string DefaultState(int layer)
        {
            return runtimeAnimatorController == null ? null : runtimeAnimatorController.DefaultState(layer);
        }
    }
}
