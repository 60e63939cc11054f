// Stand-in for UnityEngine (outside code): whether an animation runs while off screen.
namespace UnityEngine
{
    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1,
    }
}
