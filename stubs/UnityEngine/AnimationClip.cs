// Stand-in for UnityEngine (outside code): an animation clip (art: a blank placeholder, so it is
// over as soon as it starts).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal float length;
        internal WrapMode wrapMode;
    }
}
