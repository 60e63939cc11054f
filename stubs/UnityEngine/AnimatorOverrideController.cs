// Stand-in for UnityEngine (outside code): a controller that swaps clips in another one; its
// layers, states, parameters and transitions are those of the controller it overrides.
namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        internal override RuntimeAnimatorController StateMachine
        {
            get { return runtimeAnimatorController == null ? null : runtimeAnimatorController.StateMachine; }
        }
    }
}
