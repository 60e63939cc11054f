// Stand-in for UnityEngine (outside code): a sound asset; it holds no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
