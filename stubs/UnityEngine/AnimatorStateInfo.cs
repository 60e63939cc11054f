// Stand-in for UnityEngine (outside code): the state an animator layer is in (none when its
// controller names no state).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string name;

        internal AnimatorStateInfo(string name) { this.name = name; }

        public bool IsName(string name) { return this.name != null && this.name == name; }
    }
}
