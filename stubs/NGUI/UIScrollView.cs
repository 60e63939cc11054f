// Stand-in for NGUI (outside code): UIScrollView, the draggable area that holds a scrolling list; nothing scrolls here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// Whether dragging past the ends stretches the view back like on iOS; kept, not acted on.
	/// </summary>
	public bool iOSDragEmulation = true;
}
