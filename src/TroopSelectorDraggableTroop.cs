/*
 * Draggable troop portrait in the troop selector or on a battle setup banner. Troop stores only an
 * id and looks the template up in config on every read. Setting it refreshes the portrait,
 * tooltip, space widgets, highlight key and rooster. While dragging, the item reports hover to any
 * banner under the touch and shows a flyover clone. On release onto a banner it gives that banner
 * its troop, and when it came from a connected banner, that banner takes the target's old troop in
 * a swap. An item with no connected banner is destroyed on release.
 */
using com.torvinex.wolf.prototypes;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TroopSelectorDraggableTroop : UIDragDropItem {
    public BattleSetupBanner BannerConnected;
    public PortraitPanelSymbol Portrait;
    public PortraitPanelSymbol FlyoverPrefab;
    public TooltipAnchor RequirementTooltipAnchor;
    public string troopId;
    public RoosterSymbol Rooster;

    public List<GameObject> popOverClones = new List<GameObject>();

    [SerializeField]
    private UILabel LockedReason;

    public UIWidget[] TroopSpaceUseds = new UIWidget[0];

    public TroopTemplate Troop {
        get {
            // Every read resolves troopId through the shared config.
            return Config.Shared.GetTroopById(troopId);
        }
        set {
            // A null value clears troopId but leaves the portrait, tooltip, space and highlight
            // widgets as they were; only the rooster is refreshed.
            this.troopId = (value == null) ? null : value.id;
            if (this.troopId != null && Portrait != null) {
                Portrait.SetTemplate(value);
            }

            if (RequirementTooltipAnchor && value != null) {
                List<BasePredicate> conditions = new List<BasePredicate>();
                RequirementTooltipAnchor.RequirementTitle = Lang.Tran(EntityTemplateCommonUtils.GetName(value));
                // The requirement is built as an AND over an empty list of conditions.
                RequirementTooltipAnchor.TooltipRequirement = PredicateCombinator.CreateAnd(conditions);
                if (LockedReason != null) {
                    LockedReason.gameObject.SetActive(false);
                }
            }

            if (value != null) {
                for (int i = 0; i < TroopSpaceUseds.Length; i++) {
                    UIWidget troopSpaceUsed = TroopSpaceUseds[i];
                    if (troopSpaceUsed) {
                        troopSpaceUsed.gameObject.SetActive(true);
                    }
                }
            }

            ActionHighlightUi highlightUi = GetComponent<ActionHighlightUi>();
            if (highlightUi && value != null) {
                highlightUi.SetHighlightKey("troop_drag_source_" + value.troopUpgradePath.id);
            }

            UpdateRooster();
        }
    }

    private void UpdateRooster() {
        if (Rooster != null) {
          RoosterUtils.SetIndividualTroopRooster(Rooster, troopId);
        }
    }

    public void SetRoosterEnabled(bool enabled) {
        if (Rooster != null) {
            Rooster.gameObject.SetActive(enabled);
        }
    }

    protected override void OnDragDropStart() {
        base.OnDragDropStart();

        Sound.PostEvent("troop_select");

        TweenAlpha.Begin(Portrait.gameObject, 0.1f, 0.5f);
        TweenScale.Begin(gameObject, 0.1f, new Vector3(1.05f, 1.05f, 1));
    }

    protected override void OnDragDropMove(Vector2 delta) {
        base.OnDragDropMove(delta);
        BattleSetupBanner banner = null;
        // The object under the current touch decides the hovered banner; any child of a banner
        // counts, through GetComponentInParent.
        GameObject currentObj = UICamera.currentTouch.current;
        if (currentObj != null) {
            banner = currentObj.GetComponentInParent<BattleSetupBanner>();
            if (banner != null) {
                banner.UpdateHovered(this.Troop);
            }
        }
        // Away from any banner, the shared hover is cleared and the flyover clones are removed;
        // over a banner, one clone is kept.
        if (banner == null) {
            BattleSetupBanner.ClearHover();
        }
        if (banner != null) {
            UpdatePopOverClones(1);
        } else {
            UpdatePopOverClones(0);
        }
    }

    private void UpdatePopOverClones(int numClones) {
        // Each new clone's widgets move down by 5 depth units times the clone count, so the first
        // clone is 5 below its prefab depths and a second would be 10 below.
        while (popOverClones.Count < numClones) {
            GameObject cloneObj = NGUITools.AddChild(gameObject, FlyoverPrefab.gameObject);
            PortraitPanelSymbol clone = cloneObj.GetComponent<PortraitPanelSymbol>();
            clone.SetTemplate(Troop);
            popOverClones.Add(cloneObj);
            UIWidget[] widgets = cloneObj.GetComponentsInChildren<UIWidget>();
            foreach (UIWidget widget in widgets) {
                widget.depth -= popOverClones.Count * 5;
            }
        }
        while (popOverClones.Count > numClones) {
            int index = popOverClones.Count - 1;
            GameObject removedObj = popOverClones[index];
            // A removed clone tweens back to the item's origin over 0.05 s and is destroyed when
            // the tween ends; it has already left the list by then.
            TweenPosition.Begin(removedObj, 0.05f, Vector3.zero).AddOnFinished(new EventDelegate.Callback(() => {
                Destroy(removedObj);
            }));
            popOverClones.RemoveAt(index);
        }
        // Clones spread over a π/4 arc on an 80-unit radius. With one clone the angle is (0 - 0.5)
        // × π/4 = -π/8, which puts it at about (-30.6, 73.9), up and slightly to the left.
        float angleOffset = (2 * Mathf.PI / 8) / popOverClones.Count;
        for (int i = 0; i < popOverClones.Count; i++) {
            GameObject clone = popOverClones[i];
            float angle = (i - popOverClones.Count * 0.5f) * angleOffset;
            TweenPosition.Begin(clone, 0.05f, new Vector3(Mathf.Sin(angle) * 80, Mathf.Cos(angle) * 80, 0));
        }
    }

    public void SetLocked(bool locked, string reason) {
        enabled = !locked;

        if (LockedReason != null) {
            // The reason label shows only when the item is locked and has a non-empty reason;
            // otherwise it is hidden.
            if (!string.IsNullOrEmpty(reason) && locked != false) {
                LockedReason.gameObject.SetActive(true);
                LockedReason.text = reason;
            } else {
                LockedReason.gameObject.SetActive(false);
            }
        }
    }

    protected override void OnDragDropRelease(GameObject surface) {
        base.OnDragDropRelease(surface);
        // The item is put back under its connected banner first, so the local position resets
        // below are relative to that banner.
        if (BannerConnected) {
            transform.parent = BannerConnected.transform;
        }
        BattleSetupBanner banner = null;
        if (surface != null) {
            banner = surface.GetComponentInParent<BattleSetupBanner>();
            if (banner != null) {
                // thisTroop is read before the source banner changes, so the target gets the
                // dragged troop even if that change affects this item.
                var thisTroop = this.Troop;
                if (BannerConnected) {
                    // For a banner-to-banner drop, the source banner takes the target's troop at
                    // the player's technique level. The item is placed at the target and tweens
                    // home when that troop exists; with no troop there it snaps home.
                    BannerConnected.ChangeTroop(banner.GetTroop(),
                        Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(banner.GetTroop()));
                    if (banner.GetTroop() != null) {
                        transform.position = banner.transform.position;
                        TweenPosition.Begin(gameObject, 0.1f, Vector3.zero);
                    } else {
                        transform.localPosition = Vector3.zero;
                    }
                }
                Sound.PostEvent("troop_assign");
                banner.ChangeTroop(thisTroop, Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(thisTroop));
            }
        }
        if (BannerConnected) {
            // Dropping a banner's item outside any banner empties that banner and returns the item
            // to its origin.
            if (banner == null) {
                transform.localPosition = Vector3.zero;
                BannerConnected.ChangeTroop(null, 0);
            }
            TweenAlpha.Begin(Portrait.gameObject, 0.1f, 1f);
            TweenScale.Begin(gameObject, 0.1f, Vector3.one);
        } else {
            // For the festival dialog where we need to drag troop out from selector to put inside festival slot,
            // and the troop selector will be a temp selector that is not pooled, therefore need to destory the GameObject
            // upon drag release.
            Destroy(gameObject);
        }
        // Hover and flyover clones are cleared on every release, whatever the drop target.
        BattleSetupBanner.ClearHover();
        UpdatePopOverClones(0);
    }

    public void OnInfoClicked() {
        TroopDetailDialog dialog = TroopDetailDialog.Show();
        // The detail dialog gets this troop's upgrade path, the upgrade paths of all troops
        // available for battle, and no upgrade buttons.
        dialog.SetTemplate((Troop == null) ? null : Troop.troopUpgradePath);
        dialog.SetTroops(Session.Instance.Profile.Troops.GetTroopsAvailableForBattle().Select(t => t.troopUpgradePath).ToList());
        dialog.ShowUpgradeButtons(false);
    }
}
