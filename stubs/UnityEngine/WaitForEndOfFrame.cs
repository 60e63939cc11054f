// Stand-in for UnityEngine (outside code): a coroutine yielding this resumes at the end of the
// frame, after LateUpdate.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
