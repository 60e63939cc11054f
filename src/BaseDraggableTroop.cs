/*
 * A draggable troop portrait built on NGUI drag-and-drop. It stores only a troop id and looks up
 * the template from shared config each time Troop is read. Drag start and release reach
 * subscribers only when draggable is set, and taps only while available. The locked and available
 * flags together decide the parent button's state, and each setter toggles its optional indicator
 * objects, skipping any that are unassigned.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.@event;
using com.torvinex.wolf.model;
using UnityEngine;

public abstract class BaseDraggableTroop : UIDragDropItem
{
	public enum DragEventType
	{
		DragStart,
		DropOnSlot,
		DropOnNothing
	}
	[SerializeField]
	string troopId;

	public PortraitPanelSymbol Portrait;

	public ITroopContainer TroopContainer;

	public GameObject LockedObject;
	public GameObject SelectedObject, NotSelectedObject;
	public GameObject NotAvailableObject;
	public bool draggable;
	[SerializeField]
	CharacterSelectorItem selectorItem;

	ButtonSymbol buttonSymbol;
	bool available = true, isSelected, locked;
	public event Action DragStart;
	public event Action DragRelease;
	public event Action TapEvent;

	/// <summary>
	/// Looked up on every read rather than cached, so it always follows the id last stored by
	/// Setup.
	/// </summary>
	public TroopTemplate Troop
	{
		get
		{
			return Config.Shared.GetTroopById(troopId);
		}
	}

	void Awake()
	{
		// Looked up once in the parent chain; if none is found, UpdateButtonState does nothing.
		buttonSymbol = GetComponentInParent<ButtonSymbol>();
	}

	/// <summary>
	/// Shows a troop that sits in no container, as in a list to pick from.
	/// </summary>
	public void Setup(TroopTemplate troop)
	{
		Setup(troop, null);
	}

	public virtual void Setup(TroopTemplate troop, ITroopContainer source)
	{
		// A null troop clears the stored id.
		troopId = troop != null ? troop.id : null;

		if (selectorItem && troop != null)
		{
			selectorItem.SetUpgradePath(troop.troopUpgradePath);
		}
	}

	public void TriggerTapEvent()
	{
		if (available && TapEvent != null)
		{
			TapEvent();
		}
	}

	public void SetSelected(bool isSelected)
	{
		this.isSelected = isSelected;
		if (selectorItem)
		{
			selectorItem.SetSelected(isSelected);
		}
		if (SelectedObject != null)
		{
			SelectedObject.SetActive(isSelected);
		}
		if (NotSelectedObject != null)
		{
			NotSelectedObject.SetActive(!isSelected);
		}
	}

	protected override void OnDragDropStart()
	{
		// When not draggable, the base drag is skipped entirely, so the item stays put and
		// DragStart is not raised.
		if (draggable)
		{
			base.OnDragDropStart();
			if (DragStart != null)
			{
				DragStart();
			}
		}
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		if (draggable)
		{
			base.OnDragDropRelease(surface);
			if (DragRelease != null)
			{
				DragRelease();
			}
		}
	}

	public bool IsDragging()
	{
		return mDragging;
	}

	public void SetLocked(bool locked)
	{
		this.locked = locked;
		if (LockedObject != null)
		{
			LockedObject.SetActive(locked);
		}
		UpdateButtonState();
	}

	public bool IsLocked()
	{
		return locked;
	}

	public bool IsSelected()
	{
		return isSelected;
	}

	public void SetAvailable(bool available)
	{
		this.available = available;

		if (NotAvailableObject != null)
		{
			NotAvailableObject.SetActive(!available);
		}
		if (Portrait != null)
		{
			Portrait.SetGrayScale(!available);
		}
		UpdateButtonState();
	}

	public void ResetTapEvent(Action action)
	{
		TapEvent = action;
	}
	void UpdateButtonState()
	{
		if (buttonSymbol != null)
		{
			// Enabled only when the troop is both unlocked and available; either flag alone
			// disables the button.
			if (locked || !available)
			{
				buttonSymbol.Disable();
			}
			else
			{
				buttonSymbol.Enable();
			}
		}
	}
}
