/*
 * A slot that holds at most one troop. SetTroop records the template, creates the child draggable
 * from the prefab on first use, refreshes the portrait and raises TroopChanged, but only when the
 * template changes. Drops pass through the subclass's CanAccept. Swaps happen only between slots
 * of the same runtime type: each slot reclaims the other's draggable, then both raise
 * TroopChanged.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public abstract class BaseTroopSlot : MonoBehaviour, ITroopContainer
{
	public ClampsController clampsController;

	[SerializeField]
	PortraitPanelSymbol troopPortrait;

	[SerializeField]
	GameObject draggableTroopContainer;

	[SerializeField]
	BaseDraggableTroop containedTroopPrefab;

	BaseDraggableTroop containedTroop;
	
	public event Action TroopChanged;
	public TroopTemplate TroopTemplate
	{
		get;
		private set;
	}

	public abstract void SetHovering(TroopTemplate troopTemplate);

	public abstract bool CanAccept(TroopTemplate troop);

	public virtual bool TroopDropped(TroopTemplate incomingTroop, bool instantly)
	{
		bool accept = CanAccept(incomingTroop);
		if (accept)
		{
			// Compared by reference, so dropping the troop already in the slot still returns true
			// but changes nothing.
			bool bChanged = incomingTroop != TroopTemplate;
			if (bChanged)
			{
				// An instant drop is passed as not manual, and a normal drop as manual.
				SetTroop(incomingTroop, !instantly);
			}
		}
		return accept;
	}

	public virtual void SetTroop(TroopTemplate troop, bool manualDrop = false)
	{
		if (troop != TroopTemplate)
		{
			TroopTemplate = troop;
			bool troopActive = (troop != null);

			if (!containedTroop && containedTroopPrefab && draggableTroopContainer)
			{
				containedTroop = NGUITools.AddChild(draggableTroopContainer, containedTroopPrefab.gameObject).GetComponent<BaseDraggableTroop>();
			}
			if (troopActive && troopPortrait)
			{
				troopPortrait.SetTemplate(troop, false);
			}
			if (containedTroop)
			{
				// When the slot empties, the draggable is hidden rather than destroyed, so later
				// troops reuse it.
				containedTroop.gameObject.SetActive(troopActive);
				if (troopActive)
				{
					containedTroop.Setup(troop, this);
				}
			}

			TriggerTroopChanged();
		}
	}

	void TriggerTroopChanged()
	{
		if (TroopChanged != null)
		{
			TroopChanged();
		}
	}

	public void ReclaimDraggableTroop(BaseDraggableTroop draggableTroop, bool troopActive)
	{
		containedTroop = draggableTroop;
		// The slot takes the troop of the draggable it reclaims without calling SetTroop, so
		// TroopChanged is not raised here.
		TroopTemplate = draggableTroop.Troop;
		draggableTroop.TroopContainer = this;
		draggableTroop.gameObject.SetActive(troopActive);
		draggableTroop.transform.parent = transform;
		if (troopActive)
		{
			// A visible troop glides back to the slot centre over 0.25 seconds; a hidden one jumps
			// there at once.
			TweenPosition.Begin(draggableTroop.gameObject, 0.25f, Vector3.zero);
		}
		else
		{
			draggableTroop.transform.localPosition = Vector3.zero;
		}
	}

	public bool TrySwapWith(ITroopContainer otherTroopContainer)
	{
		bool canBeSwapped = otherTroopContainer != null && otherTroopContainer.GetType() == GetType();
		if (canBeSwapped)
		{
			BaseTroopSlot other = (BaseTroopSlot)otherTroopContainer;

			// move my troop back home, this will move my slot's troop to the other
			BaseDraggableTroop myTroop = containedTroop;
			ReclaimDraggableTroop(other.containedTroop, true);

			// then put my troop in the other slot
			otherTroopContainer.ReclaimDraggableTroop(myTroop, true);

			TriggerTroopChanged();
			other.TriggerTroopChanged();
		}
		return canBeSwapped;
	}
}
