// Stand-in for NGUI (outside code): UIAnchor, keeps its object at a side or corner of the screen.
using UnityEngine;

/// <summary>
/// Each frame the object's local position is put at its side of the screen (Screen.width by
/// Screen.height, centred on the parent's origin), plus relativeOffset (in screen fractions) and
/// pixelOffset.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
	public bool runOnlyOnce = false;

	void Update()
	{
		float fx = 0.5f, fy = 0.5f;
		switch (side)
		{
			case Side.BottomLeft: fx = 0f; fy = 0f; break;
			case Side.Left: fx = 0f; break;
			case Side.TopLeft: fx = 0f; fy = 1f; break;
			case Side.Top: fy = 1f; break;
			case Side.TopRight: fx = 1f; fy = 1f; break;
			case Side.Right: fx = 1f; break;
			case Side.BottomRight: fx = 1f; fy = 0f; break;
			case Side.Bottom: fy = 0f; break;
		}
		float w = Screen.width;
		float h = Screen.height;
		float x = (fx - 0.5f + relativeOffset.x) * w + pixelOffset.x;
		float y = (fy - 0.5f + relativeOffset.y) * h + pixelOffset.y;
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
		if (runOnlyOnce)
		{
			enabled = false;
		}
	}
}
