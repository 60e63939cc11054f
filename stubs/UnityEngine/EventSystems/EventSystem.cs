// Stand-in for UnityEngine (outside code): the UI event system. The files only name its
// namespace; there is no pointer input here.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}
