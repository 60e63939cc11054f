// Stand-in for NGUI (outside code): UIScrollView, the draggable area that holds a scrolling list; nothing scrolls here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
