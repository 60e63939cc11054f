// Stand-in for UnityEngine (outside code): a script on an animator state, told when the state is
// entered. Blank controllers have no states, so it is never told.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
