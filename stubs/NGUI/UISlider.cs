// Stand-in for NGUI (outside code): UISlider, a progress bar that the player sets by dragging its thumb.
using UnityEngine;

/// <summary>Dragging is not played here; the value is set through UIProgressBar.value.</summary>
public class UISlider : UIProgressBar
{
}
