using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pages a panel through a list: the previous and next buttons (or a swipe, through Previous and
/// Next) select the neighbour of the item shown, wrapping round at the ends. The buttons hide
/// when there is nothing to page to.
/// </summary>
public class PanelSelector : MonoBehaviour
{
	[SerializeField]
	private ButtonSymbol previousButton;
	[SerializeField]
	private ButtonSymbol nextButton;

	private Action<int> step;

	public int Count { get; private set; }

	/// <summary>
	/// Pages through items; current tells which item is shown, select shows the item at an index.
	/// </summary>
	public void Setup<T>(List<T> items, Func<T> current, Action<int, T> select)
	{
		Count = items != null ? items.Count : 0;
		step = offset =>
		{
			if (items == null || items.Count == 0)
			{
				return;
			}
			int index = items.IndexOf(current());
			index = ((index + offset) % items.Count + items.Count) % items.Count;
			select(index, items[index]);
		};

		bool canPage = Count > 1;
		if (previousButton != null)
		{
			previousButton.gameObject.SetActive(canPage);
			previousButton.ResetOnClick(button => Previous());
		}
		if (nextButton != null)
		{
			nextButton.gameObject.SetActive(canPage);
			nextButton.ResetOnClick(button => Next());
		}
	}

	public void Previous()
	{
		if (step != null)
		{
			step(-1);
		}
	}

	public void Next()
	{
		if (step != null)
		{
			step(1);
		}
	}
}
