// Stand-in for NGUI (outside code): UIGrid, which lays its children out in cells of a fixed size.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reposition puts the children in cells of cellWidth by cellHeight, starting at the grid's
/// origin and going right (x grows) and down (y falls). Horizontal arrangement fills rows of
/// maxPerLine cells (0: one row), Vertical fills columns. Inactive children are left out when
/// hideInactive is set. The layout runs on Start and in any frame after repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	/// <summary>Set to lay the grid out in the next frame.</summary>
	public bool repositionNow = false;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}

	/// <summary>The children that take a cell, in cell order.</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		switch (sorting)
		{
			case Sorting.Alphabetic:
				Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
				break;
			case Sorting.Horizontal:
				Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
				break;
			case Sorting.Vertical:
				Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
				break;
		}
		return list;
	}

	/// <summary>A stable sort, so that equal keys keep the child order.</summary>
	static void Sort(List<Transform> list, System.Comparison<Transform> compare)
	{
		List<Transform> sorted = new List<Transform>(list);
		for (int i = 1; i < sorted.Count; i++)
		{
			Transform item = sorted[i];
			int j = i - 1;
			while (j >= 0 && compare(sorted[j], item) > 0)
			{
				sorted[j + 1] = sorted[j];
				j--;
			}
			sorted[j + 1] = item;
		}
		list.Clear();
		list.AddRange(sorted);
	}

	public virtual void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform child = list[i];
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(along * cellWidth, -across * cellHeight, z)
				: new Vector3(across * cellWidth, -along * cellHeight, z);
		}
	}
}
