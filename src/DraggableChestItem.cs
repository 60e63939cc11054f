using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// A stored chest in the Space Bridge's chest carousel. Tapping it picks it; dragging it away and
/// letting go confirms it, as the confirm button does.
/// </summary>
public class DraggableChestItem : MonoBehaviour
{
	[SerializeField]
	PortraitPanelSymbol portrait;
	[SerializeField]
	GameObject selectedMarker;

	ChestSelector selector;
	bool dragged;

	/// <summary>
	/// The chest reward this cell stands for; consuming it opens the chest.
	/// </summary>
	public BaseReward Item { get; private set; }

	public int Count { get; private set; }

	public void Setup(ChestSelector owner, InventoryItemTO inventoryItem)
	{
		selector = owner;
		Item = inventoryItem.reward;
		Count = inventoryItem.count;
		if (portrait != null)
		{
			portrait.SetTemplate(Item, Count, true);
		}
		SetSelected(false);
	}

	public void SetSelected(bool selected)
	{
		GameObjectUtils.SetActiveIfExists(selectedMarker, selected);
	}

	void OnClick()
	{
		if (selector != null)
		{
			selector.Select(this);
		}
	}

	void OnDrag(Vector2 delta)
	{
		dragged = true;
	}

	void OnPress(bool pressed)
	{
		if (!pressed && dragged && selector != null)
		{
			dragged = false;
			selector.Select(this);
			selector.Confirm();
		}
	}
}
