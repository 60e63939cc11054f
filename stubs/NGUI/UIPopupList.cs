// Stand-in for NGUI (outside code): UIPopupList, a choice of one string out of a list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the list of items and the chosen one. With nothing chosen, Start chooses the first item.
/// Setting value runs onChange; UIPopupList.current is the list while it runs.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				UIPopupList before = current;
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = before;
				}
			}
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem) && items != null && items.Count > 0)
		{
			value = items[0];
		}
	}
}
