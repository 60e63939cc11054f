// Stand-in for UnityEngine (outside code): a coroutine yielding this resumes after the given
// seconds of game time (Time.time).
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
