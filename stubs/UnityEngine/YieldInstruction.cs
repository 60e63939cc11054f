// Stand-in for UnityEngine (outside code): the base of the things a coroutine can yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
