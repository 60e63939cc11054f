// Stand-in for UnityEngine (outside code): when a RuntimeInitializeOnLoadMethod runs.
namespace UnityEngine
{
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1,
    }
}
