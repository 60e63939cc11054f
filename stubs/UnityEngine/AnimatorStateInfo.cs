// Stand-in for UnityEngine (outside code): the state an animator layer is in. A blank controller
// has no states, so it is in none.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public bool IsName(string name) { return false; }
    }
}
