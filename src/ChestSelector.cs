using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.model;

/// <summary>
/// The Space Bridge's carousel of stored supply-drop chests. One chest is picked at a time (the
/// first, until the player picks another); confirming hands the picked chest to OnConfirmed.
/// </summary>
public class ChestSelector : MonoBehaviour
{
	[SerializeField]
	DraggableChestItem itemPrefab;
	[SerializeField]
	UIGrid grid;
	[SerializeField]
	ButtonSymbol confirmButton;

	readonly List<DraggableChestItem> items = new List<DraggableChestItem>();
	DraggableChestItem selected;

	public event Action<DraggableChestItem> OnConfirmed;

	void Awake()
	{
		if (confirmButton != null)
		{
			confirmButton.ResetOnClick(button => Confirm());
		}
	}

	/// <summary>
	/// Shows one cell per stored chest and picks the first.
	/// </summary>
	public void Setup(List<InventoryItemTO> chests)
	{
		ContentFiller.ContentFill(grid != null ? grid.gameObject : gameObject, itemPrefab, items, chests, (cell, chest) => cell.Setup(this, chest));
		if (grid != null)
		{
			grid.Reposition();
		}
		Select(items.Find(cell => cell.gameObject.activeSelf));
		if (confirmButton != null)
		{
			confirmButton.Enabled = selected != null;
		}
	}

	public void Select(DraggableChestItem item)
	{
		selected = item;
		foreach (var cell in items)
		{
			cell.SetSelected(cell == selected);
		}
	}

	public void Confirm()
	{
		if (selected != null && OnConfirmed != null)
		{
			OnConfirmed(selected);
		}
	}
}
