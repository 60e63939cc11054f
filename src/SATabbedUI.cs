using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tab buttons, each with its content: clicking a tab shows its content alone, marks
/// the tab selected and reports the new index through TabChanged. Until a tab is chosen,
/// DefaultTabIndex is shown, without a report. Also serves as an on/off switch of two tabs.
/// </summary>
public class SATabbedUI : MonoBehaviour
{
	public List<ButtonSymbol> Tabs = new List<ButtonSymbol>();
	public List<GameObject> TabContents = new List<GameObject>();
	public int DefaultTabIndex;

	public event Action<int> TabChanged;

	int activeTabIndex = -1;
	readonly HashSet<ButtonSymbol> listenedTabs = new HashSet<ButtonSymbol>();

	/// <summary>
	/// The tab shown; -1 before any is shown.
	/// </summary>
	public int ActiveTabIndex
	{
		get { return activeTabIndex; }
	}

	void Awake()
	{
		ListenToTabs();
	}

	void Start()
	{
		ListenToTabs();
		if (activeTabIndex < 0) {
			ShowTab(DefaultTabIndex);
		}
	}

	public ButtonSymbol GetTab(int index)
	{
		return index >= 0 && index < Tabs.Count ? Tabs[index] : null;
	}

	public void SetActiveTab(ButtonSymbol tab)
	{
		SetActiveTab(Tabs.IndexOf(tab));
	}

	/// <summary>
	/// Shows the tab at index and reports it; an index with no tab is ignored.
	/// </summary>
	public void SetActiveTab(int index)
	{
		if (index < 0 || index >= Math.Max(Tabs.Count, TabContents.Count)) {
			return;
		}
		ListenToTabs();
		ShowTab(index);
		if (TabChanged != null) {
			TabChanged(index);
		}
	}

	void ShowTab(int index)
	{
		activeTabIndex = index;
		for (int i = 0; i < TabContents.Count; i++) {
			if (TabContents[i] != null) {
				TabContents[i].SetActive(i == index);
			}
		}
		for (int i = 0; i < Tabs.Count; i++) {
			ButtonSymbol tab = Tabs[i];
			if (tab == null) {
				continue;
			}
			// A tab that can't be used keeps its disabled look.
			if (i == index) {
				tab.SetState(ButtonSymbol.ButtonState.Selected);
			} else {
				tab.SetState(tab.Enabled ? ButtonSymbol.ButtonState.Normal : ButtonSymbol.ButtonState.Disabled);
			}
		}
	}

	/// <summary>
	/// Listens to the clicks of every tab not listened to yet.
	/// </summary>
	void ListenToTabs()
	{
		foreach (ButtonSymbol tab in Tabs) {
			if (tab != null && listenedTabs.Add(tab)) {
				tab.OnClick += HandleTabClicked;
			}
		}
	}

	void HandleTabClicked(ButtonSymbol tab)
	{
		SetActiveTab(tab);
	}
}
