/*
 * Builds the row of troop slots for one shuttle. Setup creates one slot per shuttle slot under the
 * container, sets each one up with the shared TroopSlots list, and then drops the shuttle's
 * current troops into them in order. When a troop selector is given, slot colliders stay on only
 * while a drag is in progress. GetBattleTroops and PopulateToShuttle read the slots back, either
 * as battle troop records tagged with the shuttle id or by refilling a shuttle at the player's
 * technique levels.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.prototypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShuttleWidget : MonoBehaviour {

  [SerializeField]
  private UILabel shuttleName;
  [SerializeField]
  private ShuttleTroopSlot slotPrefab;

  [SerializeField]
  private GameObject slotsContainer;

  private TroopShuttle shuttle;

  [NonSerialized]
  public List<ShuttleTroopSlot> TroopSlots = new List<ShuttleTroopSlot>();

  public void Setup(TroopShuttle shuttle, TroopSelectorSymbol troopSelector) {
    this.shuttle = shuttle;
    PopulateUtil.Populate(shuttleName, Lang.Tran(shuttle.template.name));
    List<TroopTemplate> troops = shuttle.GetTroops();

    // setup for the slots.
    int firstSlot = TroopSlots.Count;
    for (int i = 0; i < shuttle.GetNumberSlots(); i++) {
      ShuttleTroopSlot troopSlot = NGUITools.AddChild(slotsContainer, slotPrefab.gameObject).GetComponent<ShuttleTroopSlot>();
      TroopSlots.Add(troopSlot);
      troopSlot.Setup(shuttle, i, TroopSlots);
    }
    // Troops are dropped only after every slot exists; if the shuttle has fewer troops than slots,
    // the remaining slots stay empty.
    for (int i = 0; i < shuttle.GetNumberSlots(); i++) {
      if (i < troops.Count) {
        TroopTemplate template = troops[i];
        TroopSlots[firstSlot + i].TroopDropped(template, true);
      }
    }

    // Setup for the top troop selector panel.
    if (troopSelector != null) {
      troopSelector.WatchSlotsToMakeUnavailable(TroopSlots);
      troopSelector.DragStarted += EnableSlotColliders;
      troopSelector.DragReleased += DisableSlotColliders;
    }
    // Colliders start off, so slots only take drops once a selector drag has started.
    DisableSlotColliders();
  }

  private void EnableSlotColliders() {
    foreach (var slot in TroopSlots) {
      if (slot != null) {
        var collider = slot.GetComponent<BoxCollider>();
        collider.enabled = true;
      }
    }
  }

  private void DisableSlotColliders() {
    foreach (var slot in TroopSlots) {
      if (slot != null) {
        var collider = slot.GetComponent<BoxCollider>();
        collider.enabled = false;
      }
    }
  }

  public List<BattleTroopTO> GetBattleTroops() {
    List<BattleTroopTO> troops = new List<BattleTroopTO>();
    foreach (ShuttleTroopSlot slot in TroopSlots) {
      TroopTemplate template = slot.TroopTemplate;
      // Empty slots add no entry, so the list can be shorter than the slot count.
      if (template != null) {
        troops.Add(new BattleTroopTO() {
          shuttleId = shuttle.template.id,
          troopConfigId = template.id
        });
      }
    }
    return troops;
  }

  public void PopulateToShuttle(TroopShuttle troopShuttle) {
    // The target shuttle is cleared first, so it ends up holding exactly the troops found in the
    // slots.
    troopShuttle.ClearTroops();

    foreach (ShuttleTroopSlot slot in TroopSlots) {
      TroopTemplate template = slot.TroopTemplate;
      if (template != null) {
        // The level stays 0 when there is no profile or no troops data.
        int level = 0;
        if (Session.HasProfile && Session.Instance.Profile.Troops != null) {
          level = Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(template);
        }
        troopShuttle.AddTroop(template, level);
      }
    }
  }

  public TroopShuttle GetShuttle() {
    return shuttle;
  }
}
