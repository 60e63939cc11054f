// Stand-in for NGUI (outside code): UIPanel, the group of widgets below it with a shared alpha and depth; it draws nothing.
using UnityEngine;

/// <summary>
/// A panel covers the screen (Screen.width by Screen.height, centred on its transform); widgets
/// anchored to it stretch over that area.
/// </summary>
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public float width
	{
		get { return Screen.width; }
	}

	public float height
	{
		get { return Screen.height; }
	}

	/// <summary>Corners of the covered area: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			float x = width * 0.5f;
			float y = height * 0.5f;
			return new Vector3[]
			{
				transform.TransformPoint(new Vector3(-x, -y, 0f)),
				transform.TransformPoint(new Vector3(-x, y, 0f)),
				transform.TransformPoint(new Vector3(x, y, 0f)),
				transform.TransformPoint(new Vector3(x, -y, 0f)),
			};
		}
	}

	/// <summary>The panel on the transform or the nearest one above it; null when there is none.</summary>
	public static UIPanel Find(Transform trans)
	{
		return trans == null ? null : NGUITools.FindInParents<UIPanel>(trans);
	}
}
