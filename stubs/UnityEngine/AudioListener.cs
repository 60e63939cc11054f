// Stand-in for UnityEngine (outside code): the ears of the scene; nothing is heard.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
