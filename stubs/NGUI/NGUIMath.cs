// Stand-in for NGUI (outside code): NGUIMath, widget bounds and colour helpers.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>0xRRGGBBAA to a colour.</summary>
	public static Color HexToColor(uint val)
	{
		float r = ((val >> 24) & 0xFF) / 255f;
		float g = ((val >> 16) & 0xFF) / 255f;
		float b = ((val >> 8) & 0xFF) / 255f;
		float a = (val & 0xFF) / 255f;
		return new Color(r, g, b, a);
	}

	/// <summary>Bounds of the active widgets on and below the transform, in its own space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans, false, true);
	}

	/// <summary>Bounds of the active widgets on and below content, in relativeTo's space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		return CalculateRelativeWidgetBounds(relativeTo, content, false, true);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren = true)
	{
		return CalculateBoundsIn(relativeTo, content, considerInactive, considerChildren);
	}

	/// <summary>
	/// Bounds of the widgets of content in relativeTo's space (world space when relativeTo is null).
	/// Disabled widgets and widgets on inactive objects count only when considerInactive is set.
	/// With no widget the bounds are empty, at content's position.
	/// </summary>
	internal static Bounds CalculateBoundsIn(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren)
	{
		if (content == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		UIWidget[] widgets = considerChildren
			? content.GetComponentsInChildren<UIWidget>(considerInactive)
			: content.GetComponents<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!considerInactive && (!w.enabled || !w.gameObject.activeInHierarchy))
			{
				continue;
			}
			Bounds wb = CalculateWidgetCorners(relativeTo, w);
			if (!any)
			{
				min = wb.min;
				max = wb.max;
				any = true;
			}
			else
			{
				min = Min(min, wb.min);
				max = Max(max, wb.max);
			}
		}
		if (!any)
		{
			return new Bounds(ToSpace(relativeTo, content.position), Vector3.zero);
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	/// <summary>The widget's four corners, as bounds in relativeTo's space (world when null).</summary>
	internal static Bounds CalculateWidgetCorners(Transform relativeTo, UIWidget w)
	{
		Vector3[] corners = w.worldCorners;
		Vector3 min = ToSpace(relativeTo, corners[0]);
		Vector3 max = min;
		for (int i = 1; i < corners.Length; i++)
		{
			Vector3 p = ToSpace(relativeTo, corners[i]);
			min = Min(min, p);
			max = Max(max, p);
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	static Vector3 Min(Vector3 a, Vector3 b)
	{
		return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
	}

	static Vector3 Max(Vector3 a, Vector3 b)
	{
		return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
	}

	static Vector3 ToSpace(Transform relativeTo, Vector3 world)
	{
		return relativeTo == null ? world : relativeTo.InverseTransformPoint(world);
	}
}
