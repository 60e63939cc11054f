// Stand-in for UnityEngine (outside code): the keys Input.GetKeyDown asks about.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }
}
