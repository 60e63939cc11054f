// Stand-in for UnityEngine (outside code): a sound asset (art: a blank placeholder).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
