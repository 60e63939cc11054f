// Stand-in for UnityEngine (outside code): an animator's state machine (engine content: a blank
// placeholder with only its base layer and no parameters or states).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
