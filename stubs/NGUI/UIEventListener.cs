// Stand-in for NGUI (outside code): UIEventListener, which turns the UI messages an object receives into delegate calls.
using UnityEngine;

/// <summary>
/// Added to an object by Get; the UI camera's messages (see UICamera.Click and UICamera.Drag)
/// reach these delegates, each called with the object.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public VoidDelegate onDragEnd;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	void OnDragStart()
	{
		if (onDragStart != null) onDragStart(gameObject);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null) onDrag(gameObject, delta);
	}

	void OnDragEnd()
	{
		if (onDragEnd != null) onDragEnd(gameObject);
	}

	/// <summary>The object's listener, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		return NGUITools.AddMissingComponent<UIEventListener>(go);
	}
}
