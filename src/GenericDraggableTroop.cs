/*
 * A draggable troop tied to one slot type. Setup records the source container, greys the portrait
 * and shows a lock label when the drag check fails, and disables the component unless the check
 * passes. While dragging, it tracks the SlotType under the touch so only one slot previews the
 * troop at a time. On release it first tries a swap with the source, then a plain drop, and hands
 * itself back to the source. Nested reason types supply the short lock messages.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public abstract class GenericDraggableTroop<SlotType> : BaseDraggableTroop
	where SlotType : BaseTroopSlot
{
	SlotType wasHoveringOver;

	[SerializeField] GameObject requirementLockRoot;
	[SerializeField] UILabel requirementLockLabel;
	
	#region Setup

	public override void Setup(TroopTemplate troop, ITroopContainer troopSource)
	{
		base.Setup(troop, troopSource);

		TroopContainer = troopSource;

		if (troop != null && Portrait != null)
		{
			Requirements.EvalResult result = CheckAvailableToDrag();
			Portrait.SetTemplate(troop, !result.Passed);
		}

		UpdateRequirementLock();
	}

	private void UpdateRequirementLock()
	{
		// Exit early if this is no longer been setup
		if (!this)
			return;
		Requirements.EvalResult result = CheckAvailableToDrag();
		string lockMessage = result.GetShortMessage();
		// A passing result can still carry a message, such as for a troop on defense, so the lock
		// label can show while dragging stays enabled.
		bool showLock = !string.IsNullOrEmpty(lockMessage);
		GameObjectUtils.SetActiveIfExists(requirementLockRoot, showLock);
		PopulateUtil.Populate(requirementLockLabel, lockMessage);
		enabled = (Troop != null) && result.Passed;
	}


	protected virtual Requirements.EvalResult CheckAvailableToDrag()
	{
		Requirements.EvalResult result;
		if (Troop != null)
		{
			// Checks run in this order: level 0 fails with the stasis reason; assignment to a
			// building passes with the defense reason; a nonzero upgrade start time fails with the
			// upgrading reason; anything else passes with no reason.
			if (Troop.level == 0)
			{
				result = new Requirements.EvalResult(new StasisLockedReason(), false);
			}
			else

			{
				var trooptInfo = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(Troop.id, true, true);
				if (TroopUtils.IsAssignedToBuilding(trooptInfo))
				{
					result = new Requirements.EvalResult(new OnDefenseReason(), true);
				}
				else
				{
					if (trooptInfo.upgradeStageStartTime != 0)
					{
						result = new Requirements.EvalResult(new UpgradingReason(), false);
					}
					else
					{
						result = new Requirements.EvalResult((BasePredicate)null, true);
					}
				}
			}
		}
		else
		{
			result = new Requirements.EvalResult((BasePredicate)null, false);
		}
		return result;
	}

	#endregion
	#region Drag and Drop

	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
		Sound.PostEvent("troop_select");
	}

	protected override void OnDragDropMove(Vector2 delta)
	{
		base.OnDragDropMove(delta);
		GameObject currentHover = UICamera.currentTouch.current;
		// With nothing under the touch, the last hover is kept; over an object that has no
		// SlotType parent, the hover is cleared.
		if (currentHover != null)
		{
			SlotType hoveringOver = currentHover.GetComponentInParent<SlotType>();
			UpdateHoveringOver(hoveringOver);
		}
	}

	void UpdateHoveringOver(SlotType hoveringOver)
	{
		// Clearing the old slot before setting the new one keeps at most one slot showing the
		// preview.
		if (wasHoveringOver != hoveringOver)
		{
			if (wasHoveringOver)
			{
				wasHoveringOver.SetHovering(null);
			}
			if (hoveringOver)
			{
				hoveringOver.SetHovering(Troop);
			}
			wasHoveringOver = hoveringOver;
		}
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		SlotType newContainer = surface.GetComponentInParent<SlotType>();
		UpdateHoveringOver(null);

		bool swappedTroops;
		if (TroopContainer != null
			&& TroopContainer != newContainer
			&& TroopContainer.TrySwapWith((ITroopContainer)newContainer))
		{
			swappedTroops = true;
		}
		else
		{
			swappedTroops = newContainer != null && newContainer.TroopDropped(Troop, false);
			if (TroopContainer != null)
			{
				// The draggable returns to its source visible if the drop failed or landed on the
				// source itself. After a drop elsewhere it returns hidden, because the target slot
				// shows the troop through its own draggable.
				TroopContainer.ReclaimDraggableTroop(this, !swappedTroops || newContainer == TroopContainer);
			}
		}
	}

	#endregion

	public void OnInfoClicked()
	{
		if (Troop != null)
		{
			BasicDialog.DialogData data = new BasicDialog.DialogData()
			{
				Title = Lang.Tran(EntityTemplateCommonUtils.GetName(Troop)),
				Body = Lang.Tran(EntityTemplateCommonUtils.GetDescription(Troop))
			};

			BasicDialog.Show(data);
		}
	}

	#region Reason classes

	protected class OnDefenseReason : IRequirementFailure
	{
		#region IRequirementFailure implementation

		public string GetShortMessage(RequirementContext context)
		{
			return Lang.Tran("character-status-ondefense", "On Defense");
		}

		#endregion
	}

	protected class UpgradingReason : IRequirementFailure
	{
		#region IRequirementFailure implementation

		public string GetShortMessage(RequirementContext context)
		{
			return Lang.Tran("character-status-upgrading", "Upgrading");
		}

		#endregion
	}

	protected class StasisLockedReason : IRequirementFailure
	{
		#region IRequirementFailure implementation

		public string GetShortMessage(RequirementContext context)
		{
			return Lang.Tran("character-status-stasislocked", "Stasis Locked");
		}

		#endregion
	}

	#endregion
}
