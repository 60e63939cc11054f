// Stand-in for UnityEngine (outside code): the messages the engine loop sends to MonoBehaviours.
namespace UnityEngine
{
    internal enum Message
    {
        Awake,
        OnEnable,
        Start,
        FixedUpdate,
        Update,
        LateUpdate,
        OnDisable,
        OnDestroy,
        OnApplicationQuit,
        OnApplicationPause,
        OnLevelWasLoaded,
    }
}
