// Stand-in for UnityEngine (outside code): the base of the built-in UI's drawn elements. The
// files only name its namespace; it draws nothing.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
    }
}
