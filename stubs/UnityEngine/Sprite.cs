// Stand-in for UnityEngine (outside code): a 2D image asset (art: a blank placeholder).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
