// Stand-in for UnityEngine (outside code): a font (engine content: a blank placeholder named after
// it).
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
