// Stand-in for NGUI (outside code): UIDragDropItem, an object that follows a drag and is dropped into a container or sent back.
using UnityEngine;

/// <summary>
/// Receives the UI camera's drag messages. A disabled item does not start a drag. On release
/// over a UIDragDropContainer (on the surface or above it) the item moves under the container;
/// otherwise it goes back under the parent it had. A UIGrid that it leaves or joins is laid out again.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
	/// <summary>True between OnDragDropStart and OnDragDropRelease.</summary>
	protected bool mDragging = false;

	protected Transform mParent;
	protected UIGrid mGrid;

	/// <summary>
	/// Called each frame. The item itself has nothing to do between drag messages here (there is
	/// no press-and-hold start); subclasses add their own per-frame work.
	/// </summary>
	protected virtual void Update() { }

	protected virtual void OnDragStart()
	{
		if (!enabled || mDragging)
		{
			return;
		}
		OnDragDropStart();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (!mDragging || !enabled)
		{
			return;
		}
		OnDragDropMove(delta);
	}

	protected virtual void OnDragEnd()
	{
		if (!mDragging || !enabled)
		{
			return;
		}
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart()
	{
		mDragging = true;
		mParent = transform.parent;
		mGrid = mParent != null ? NGUITools.FindInParents<UIGrid>(mParent) : null;
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		if (container != null)
		{
			transform.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
		}
		else
		{
			transform.parent = mParent;
		}

		if (mGrid != null)
		{
			mGrid.repositionNow = true;
		}
		UIGrid newGrid = transform.parent != null ? NGUITools.FindInParents<UIGrid>(transform.parent) : null;
		if (newGrid != null)
		{
			newGrid.repositionNow = true;
		}
	}
}
