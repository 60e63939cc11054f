/*
 * One troop slot of a shuttle in the battle setup screen. It shows an empty, troop-present or
 * all-troops-present indicator, follows a 3D troop model on screen and drives that model's VFX
 * switcher. Setup gives each slot its shuttle, its index and the shared slot list, and subscribes
 * it to the other slots' TroopChanged events so its VFX state follows their changes. SetTroop and
 * the other changes go through UpdateTroopStatus, which clears every indicator and then turns on
 * the one that matches. Update projects the model's position into UI space each frame, and
 * refreshes the slot once a returning troop becomes usable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;

public class ShuttleTroopSlot : BaseTroopSlot {

  [SerializeField]
  private GameObject empty;
  [SerializeField]
  private GameObject hover;
  [SerializeField]
  private GameObject troopPresent;
  [SerializeField]
  private GameObject allTroopsPresent;
  [SerializeField]
  private GameObject disabled;
  [SerializeField]
  private GameObject containsTroop;

  [SerializeField]
  private TroopSelectorVfxSwitcher vfxSwitcher;

  private List<ShuttleTroopSlot> allSlots;

  private Troop3DContainer troop3DContainer;

  [SerializeField]
  private BattleSelectedTroopOverlay infoOverlayPrefab;

  private BattleSelectedTroopOverlay infoOverlay;

  public Action<ShuttleTroopSlot> ShuttleTroopChanged;

  private bool isAvailable = true;

  private int index;
  private TroopShuttle shuttle;

  void Start() {
  }

  /// <summary>
  /// allSlots is the list owned by the widget; each call subscribes to the slots that are already
  /// in it when the call is made.
  /// </summary>
  public void Setup(TroopShuttle shuttle, int slotIndex, List<ShuttleTroopSlot> allSlots) {
    this.shuttle = shuttle;
    this.index = slotIndex;
    if (infoOverlay == null && infoOverlayPrefab != null && shuttle != null) {
      infoOverlay = ResourceLoader.Instantiate(infoOverlayPrefab) as BattleSelectedTroopOverlay;
      if (infoOverlay != null) {
        if (troop3DContainer != null) {
          infoOverlay.Track(troop3DContainer);
        }
        // The overlay starts with no troop; UpdateTroopStatus later passes it this slot's
        // template.
        infoOverlay.Setup(null, slotIndex, shuttle.GetNumberSlots());
      }
    }
    this.allSlots = allSlots;

    foreach (ShuttleTroopSlot s in allSlots) {
      if (s != this) {
        // Listen for changes on all other slots to trigger vfx changes.
        s.TroopChanged += SetupVfxSwitcher;
      }
    }

    // A slot without a shuttle is disabled, and its disabled marker is shown.
    enabled = (shuttle != null);
    GameObjectUtils.SetActiveIfExists(disabled, !enabled);        

    // With no shuttle, or an index at or past the shuttle's slot count, the slot stays clamped
    // with no indicator shown.
    if (shuttle != null && slotIndex < shuttle.GetNumberSlots()) {
      DoSetup();
    } else {
      DisableStates();
    }
  }

  public void SetTroop3DContainer(Troop3DContainer troop3DContainer) {
    this.troop3DContainer = troop3DContainer;
    if (troop3DContainer) {
      // Availability is worked out before the model is set up, because the model receives the
      // inverse of availability.
      isAvailable = IsTroopAvailable();
      troop3DContainer.Setup(TroopTemplate, !isAvailable, true);
    }
    // Taps on the 3D model are reported through ShuttleTroopChanged, with this slot as the
    // argument.
    troop3DContainer.TapIntercept = OnShuttleTroopChanged;
    TroopSelectorVfxSwitcher vfxSwitcher = troop3DContainer.GetComponent<TroopSelectorVfxSwitcher>();
    if (vfxSwitcher) {
      this.vfxSwitcher = vfxSwitcher;
      SetupVfxSwitcher();
    }
    if (infoOverlay != null) {
      infoOverlay.Track(troop3DContainer);
    }
  }

  void Update() {
    // update 3d model container and infoOverlay export position to MatchRenderView which element this script attached.
    if (troop3DContainer && DialogBackgroundSceneView<TroopSelectView>.Instance) {
      Camera cam = DialogBackgroundSceneView<TroopSelectView>.Instance.GetCamera();
      // The model's world position is turned into viewport coordinates by the scene camera and
      // then back into world space by the UI camera, so this UI element sits over the model on
      // screen.
      Vector3 viewportPos = cam.WorldToViewportPoint(troop3DContainer.transform.position);
      Vector3 rootViewPos = RootUI.Instance.Camera.cachedCamera.ViewportToWorldPoint(viewportPos);
      if (rootViewPos != transform.position) {
        transform.position = rootViewPos;
      }
      // Only the change from unavailable to available is caught here; other changes wait for
      // UpdateTroopStatus.
      if (!isAvailable && IsTroopAvailable()) {
        isAvailable = IsTroopAvailable();
        UpdateTroopStatus();
      }
    }
  }

  private void DoSetup() {
    if (clampsController) {
      clampsController.SetClamps(false, false);
    }

    UpdateTroopStatus();
  }

  public bool HasTroop() {
    return TroopTemplate != null;
  }

  private void DisableStates() {
    if (clampsController) {
      clampsController.SetClamps(true, false);
    }

    SetHovering(null);
    GameObjectUtils.SetActiveIfExists(empty, false);
    GameObjectUtils.SetActiveIfExists(troopPresent, false);
    GameObjectUtils.SetActiveIfExists(allTroopsPresent, false);
  }

  public override void SetTroop(TroopTemplate troop, bool manual = false) {
    bool hasTroop = HasTroop();
    bool hasNewTroop = troop != null;
    base.SetTroop(troop, manual);
    // The sound plays only for a manual change that fills an empty slot or clears a full one.
    // Swapping one troop for another makes no sound.
    if (manual && hasTroop != hasNewTroop) {
      PlaySelectSFX();
    }
    UpdateTroopStatus();
  }

  private void SetupVfxSwitcher() {
    if (vfxSwitcher) {
      // isNextEmpty is true only for the first slot without a troop. For example, [filled, empty,
      // empty] gives true only at index 1, and when every slot is full FindIndex returns -1, so
      // the value is false for all.
      vfxSwitcher.Setup(TroopTemplate, allSlots.FindIndex(s => !s.HasTroop()) == allSlots.IndexOf(this));
    }
  }

  private void PlaySelectSFX() {
    Sound.PostEvent(TroopUtils.LEVEL_UP_SFX);
  }

  private void UpdateTroopStatus() {
    bool hasTroop = HasTroop();
    // Every indicator is cleared first, so only the one matching the current troop is turned on
    // below.
    DisableStates();

    if (clampsController) {
      clampsController.SetClamps(hasTroop, true);
    }

    SetupVfxSwitcher();
    if (hasTroop) {
      isAvailable = IsTroopAvailable();
      if (AreAllTroopsSelected()) {
        GameObjectUtils.SetActiveIfExists(allTroopsPresent, true);
      } else {
        GameObjectUtils.SetActiveIfExists(troopPresent, true);
      }
    } else {
      GameObjectUtils.SetActiveIfExists(empty, true);
    }

    if (troop3DContainer) {
      troop3DContainer.Setup(TroopTemplate, !isAvailable, true);
    }
    if (infoOverlay != null) {
      infoOverlay.Setup(TroopTemplate, index, shuttle.GetNumberSlots());
    }
  }

  private bool IsTroopAvailable() {
    // A slot counts as available when it holds no troop, when the return-time feature is off, or
    // when the troop's upgrade path can be used.
    return TroopTemplate == null || !TroopReturnTimePrototype.IsReturnTimeEnabled() || TroopReturnTimePrototype.CanTroopBeUsed(TroopTemplate.troopUpgradePath);
  }

  private bool AreAllTroopsSelected() {
    // Only enabled slots count, so slots with no shuttle don't block this; with no enabled slots
    // All returns true.
    return allSlots.Where(s => s.enabled).All(s => s.HasTroop());
  }

  public override void SetHovering(TroopTemplate troopTemplate) {
    // CanAccept always returns true here, so any non-null template fades the hover marker in over
    // 0.5 s and null fades it out.
    if (!CanAccept(troopTemplate)) {
      troopTemplate = null;
    }

    if (hover) {
      TweenAlpha.Begin(hover, 0.5f, troopTemplate == null ? 0f : 1f);
    }
  }

  public void CancelSelecton() {
    // The slot is cleared as a manual change, so the select sound plays if it held a troop.
    SetTroop(null, true);
  }

  public override bool CanAccept(TroopTemplate troop) {
    return true;
  }

  private void OnShuttleTroopChanged() {
    if (ShuttleTroopChanged != null) {
      ShuttleTroopChanged(this);
    }
  }
}
