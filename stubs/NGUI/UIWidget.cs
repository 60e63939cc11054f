// Stand-in for NGUI (outside code): UIWidget, a rectangle of the UI with colour, size and depth; it draws nothing.
using UnityEngine;

/// <summary>
/// A widget is centred on its transform: its corners are at ±width/2, ±height/2 in local space.
/// Anchored edges move and resize it (see UIRect).
/// </summary>
public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Material mMat;

	/// <summary>
	/// Asks for a box collider on the object to follow the widget's size. Nothing is hit-tested
	/// here, so only the setting is kept.
	/// </summary>
	public bool autoResizeBoxCollider = false;

	/// <summary>Counts the changes made to the widget since it was created.</summary>
	public int changeCount { get; private set; }

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				MarkAsChanged();
			}
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			color = c;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				MarkAsChanged();
			}
		}
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public virtual Material material
	{
		get { return mMat; }
		set
		{
			if (mMat != value)
			{
				mMat = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			float x = mWidth * 0.5f;
			float y = mHeight * 0.5f;
			return new Vector3[]
			{
				new Vector3(-x, -y, 0f),
				new Vector3(-x, y, 0f),
				new Vector3(x, y, 0f),
				new Vector3(x, -y, 0f),
			};
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			for (int i = 0; i < corners.Length; i++)
			{
				corners[i] = transform.TransformPoint(corners[i]);
			}
			return corners;
		}
	}

	public void SetDimensions(int w, int h)
	{
		w = Mathf.Max(w, 0);
		h = Mathf.Max(h, 0);
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			MarkAsChanged();
		}
	}

	/// <summary>Notes a change of the widget.</summary>
	public virtual void MarkAsChanged()
	{
		changeCount++;
	}

	/// <summary>Moves and resizes the widget so that its anchored edges meet their targets.</summary>
	protected override void OnAnchor()
	{
		Vector3 pos = transform.localPosition;
		float left = pos.x - mWidth * 0.5f;
		float right = pos.x + mWidth * 0.5f;
		float bottom = pos.y - mHeight * 0.5f;
		float top = pos.y + mHeight * 0.5f;

		if (leftAnchor.target)
		{
			Vector4 r = GetTargetRect(leftAnchor.target);
			left = Mathf.Lerp(r.x, r.z, leftAnchor.relative) + leftAnchor.absolute;
		}
		if (rightAnchor.target)
		{
			Vector4 r = GetTargetRect(rightAnchor.target);
			right = Mathf.Lerp(r.x, r.z, rightAnchor.relative) + rightAnchor.absolute;
		}
		if (bottomAnchor.target)
		{
			Vector4 r = GetTargetRect(bottomAnchor.target);
			bottom = Mathf.Lerp(r.y, r.w, bottomAnchor.relative) + bottomAnchor.absolute;
		}
		if (topAnchor.target)
		{
			Vector4 r = GetTargetRect(topAnchor.target);
			top = Mathf.Lerp(r.y, r.w, topAnchor.relative) + topAnchor.absolute;
		}

		transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, pos.z);
		SetDimensions(Mathf.RoundToInt(right - left), Mathf.RoundToInt(top - bottom));
	}
}
