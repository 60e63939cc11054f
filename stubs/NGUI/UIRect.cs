// Stand-in for NGUI (outside code): UIRect, the base of widgets and panels with alpha and edge anchors.
using UnityEngine;

/// <summary>
/// A rectangle of the UI that can fade and can have its four edges anchored to another transform.
/// An anchor edge sits at <c>relative</c> (0 = left/bottom edge, 1 = right/top edge) of the target's
/// rectangle, plus <c>absolute</c> pixels.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public abstract float alpha { get; set; }

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}

	public bool isAnchored
	{
		get
		{
			return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target;
		}
	}

	protected virtual void OnEnable()
	{
		if (updateAnchors == AnchorUpdate.OnEnable)
		{
			UpdateAnchors();
		}
	}

	protected virtual void Start()
	{
		UpdateAnchors();
	}

	protected virtual void Update()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate)
		{
			UpdateAnchors();
		}
	}

	/// <summary>Anchors all four edges to the object, offset by the given pixels.</summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		UpdateAnchors();
	}

	public void SetAnchor(Transform t, int left, int bottom, int right, int top)
	{
		SetAnchor(t != null ? t.gameObject : null, left, bottom, right, top);
	}

	/// <summary>Moves the anchored edges to their targets now.</summary>
	public void UpdateAnchors()
	{
		if (isAnchored)
		{
			OnAnchor();
		}
	}

	/// <summary>Places the anchored edges; a widget resizes and moves itself to fit them.</summary>
	protected virtual void OnAnchor() { }

	/// <summary>Refreshes anchors of this rectangle and, when asked, of the ones below it.</summary>
	public virtual void Invalidate(bool includeChildren)
	{
		UpdateAnchors();
		if (includeChildren)
		{
			foreach (UIRect child in GetComponentsInChildren<UIRect>(true))
			{
				if (child != this)
				{
					child.UpdateAnchors();
				}
			}
		}
	}

	/// <summary>
	/// The target's rectangle in this rectangle's parent space as (xMin, yMin, xMax, yMax): a widget
	/// or a panel gives its corners, any other transform the point where it stands.
	/// </summary>
	protected Vector4 GetTargetRect(Transform target)
	{
		Transform parent = transform.parent;
		Vector3[] corners = null;
		UIWidget w = target.GetComponent<UIWidget>();
		if (w != null)
		{
			corners = w.worldCorners;
		}
		else
		{
			UIPanel p = target.GetComponent<UIPanel>();
			if (p != null)
			{
				corners = p.worldCorners;
			}
		}
		if (corners == null)
		{
			corners = new Vector3[] { target.position };
		}
		Vector3 first = ToParentSpace(parent, corners[0]);
		Vector4 r = new Vector4(first.x, first.y, first.x, first.y);
		for (int i = 1; i < corners.Length; i++)
		{
			Vector3 c = ToParentSpace(parent, corners[i]);
			r.x = Mathf.Min(r.x, c.x);
			r.y = Mathf.Min(r.y, c.y);
			r.z = Mathf.Max(r.z, c.x);
			r.w = Mathf.Max(r.w, c.y);
		}
		return r;
	}

	static Vector3 ToParentSpace(Transform parent, Vector3 world)
	{
		return parent == null ? world : parent.InverseTransformPoint(world);
	}
}
