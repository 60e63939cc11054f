/*
 * Dialog that lists workshop upgrade slots beside a selector of troops that can be dragged into
 * them. Setup rebuilds the whole slot grid from the configured slot list, pairing each index with
 * the profile's server slot at the same index. It reruns whenever an upgrade starts or finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class WorkshopBuildingDialog : BaseDialog
{
	[SerializeField] private TroopSelectorSymbol troopSelector;
	[SerializeField] private WorkshopUpgradeSlot slotPrefab;
	[SerializeField] private UIGrid slotsGrid = null;

	public static void Show()
	{
		Logger.LogCh("UI", "WorkshopBuildingDialog.Show");
		var prefab = ResourceLoader.Instance.LoadWithFallback(
			config => config.uiConfig.workshopDialog);
		RootUI.AddDialogPrefab<WorkshopBuildingDialog>(prefab);
	}

	protected override void Start()
	{
		base.Start();
		if (Session.HasProfile)
		{
			Setup();
			var troops = Session.Instance.Profile.Troops;
			troops.UpgradeStarted += HandleUpgradeChange;
			troops.UpgradeFinished += HandleUpgradeChange;
		}
	}

	void OnDestroy()
	{
		if (Session.HasProfile)
		{
			var troops = Session.Instance.Profile.Troops;
			troops.UpgradeStarted -= HandleUpgradeChange;
			troops.UpgradeFinished -= HandleUpgradeChange;
		}
	}

	void Setup()
	{
		var profile = Session.Instance.Profile;
		var troops = profile.Troops;

		var upgradeSlots = troops.GetUpgradeSlots();

		if (troopSelector)
		{
			var availableTroops = troops.GetTroopsAvailable();
			// Only troops with a level above zero are offered.
			troopSelector.Setup(availableTroops.FindAll(t => t.level > 0));
		}

		// Old slots are destroyed first, so repeated Setup calls do not stack slots.
		GameObjectUtils.DestroyChildren(slotsGrid);

		// Tells each slot whether the one before it is unlocked: true for index 0, then true only
		// if the previous index had a server slot. With two server slots and four configured
		// slots, indexes 0 to 2 get true and index 3 gets false.
		var firstSlot = true;

		var workshopSlots = Config.Shared.globals.workshopSlots;
		var slots = new List<WorkshopUpgradeSlot>();
		for (int i = 0; i < workshopSlots.Length; ++i)
		{
			var globalSlot = workshopSlots.ElementAtOrDefault(i);
			// Yields null past the end of the server list, which the slot treats as locked.
			var serverSlot = upgradeSlots.ElementAtOrDefault(i);
			var slotObj = NGUITools.AddChild(slotsGrid.gameObject, slotPrefab.gameObject);
			var slot = slotObj.GetComponent<WorkshopUpgradeSlot>();
			slot.Setup(i, serverSlot, globalSlot, firstSlot);
			slots.Add(slot);
			if (serverSlot != null && !string.IsNullOrEmpty(serverSlot.troopId) && troopSelector)
			{
				var troop = Config.Shared.GetTroopById(serverSlot.troopId);
				// The troop in an upgrading slot is taken from the selector's draggable for that
				// troop, so the same troop is not offered twice; this only runs when troopSelector
				// is set.
				var draggableTroop = troopSelector.GetDraggableTroop(troop);
				if (draggableTroop != null)
				{
					slot.SetTroop(draggableTroop.Troop);
				}
				else
				{
					Logger.Error(-1, "Couldn't find draggable troop " + serverSlot.troopId + " to pull out of selector for upgrade-in-progress");
				}
			}
			// something about leaving troops in place due to clamps not set, so make sure they are reset here
			slotsGrid.repositionNow = true;
			firstSlot = (serverSlot != null);
		}

		if (troopSelector)
		{
			troopSelector.WatchSlotsToMakeUnavailable<WorkshopUpgradeSlot>(slots);
		}
	}

	void HandleUpgradeChange(int slotIndex, TroopLevelTO troopLevel)
	{
		// Skips Setup when the dialog object has been destroyed but the handler still fires.
		if (this)
		{
			Setup();
		}
	}
}
