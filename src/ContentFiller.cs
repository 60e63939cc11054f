using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a list of widgets from data, reusing the widgets made before: ContentFill makes new ones
/// from a prefab as needed, ContentActivate only uses the ones it is given. Widgets left over are
/// hidden.
/// </summary>
public static class ContentFiller
{
	/// <summary>
	/// One widget per item: uis is both the pool and, after the call, the widgets in item order;
	/// new widgets are instances of prefab under parent.
	/// </summary>
	public static void ContentFill<TUI, TData>(GameObject parent, TUI prefab, List<TUI> uis, IEnumerable<TData> data, Action<TUI, TData> setup) where TUI : Component
	{
		int count = 0;
		foreach (TData item in data) {
			TUI ui;
			if (count < uis.Count) {
				ui = uis[count];
			} else {
				ui = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<TUI>();
				uis.Add(ui);
			}
			ui.gameObject.SetActive(true);
			setup(ui, item);
			count++;
		}
		for (int i = count; i < uis.Count; i++) {
			uis[i].gameObject.SetActive(false);
		}
	}

	public static void ContentFill<TUI, TData>(Component parent, TUI prefab, List<TUI> uis, IEnumerable<TData> data, Action<TUI, TData> setup) where TUI : Component
	{
		ContentFill(parent.gameObject, prefab, uis, data, setup);
	}

	/// <summary>
	/// Shows the first widgets, one per item, and hides the rest; items beyond the widgets are
	/// left out.
	/// </summary>
	public static void ContentActivate<TUI, TData>(IList<TUI> uis, IList<TData> data, Action<TUI, TData> setup) where TUI : Component
	{
		for (int i = 0; i < uis.Count; i++) {
			TUI ui = uis[i];
			if (ui == null) {
				continue;
			}
			bool used = i < data.Count;
			ui.gameObject.SetActive(used);
			if (used) {
				setup(ui, data[i]);
			}
		}
	}
}
