/*
 * Lists troop templates as draggable, selectable cells, reports taps and drags, and can mark
 * troops against a set of watched slots. Setup fills either a grid, preferred when both exist, or
 * a pooled table, selects the first troop and shows it in the optional detail component.
 * SetSelected moves the highlight across tracked cells and visible table cells.
 * WatchSlotsToMakeUnavailable subscribes to slot changes; HandleWatchedSlotTroopChange, like the
 * table fill callback, marks each cell selected, locked or available from the slots' current
 * templates. draggableTroops is the shared list of cells that these methods and GetTroopsAvailable
 * walk.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;

public class TroopSelectorSymbol : MonoBehaviour, Symbolic
{
    [SymbolInternal]
    public UIGrid Grid;
    [SymbolInternal]
    [SerializeField]
    private SAPooledUITable Table;
    [SymbolInternal]
    public TroopDetailComponent troopDetail;
	public BaseDraggableTroop DraggableTroopPrefab;

    /// <summary>
    /// Every cell created by either fill path; pooled table cells are added once each.
    /// </summary>
    private readonly List<BaseDraggableTroop> draggableTroops = new List<BaseDraggableTroop>();

    public bool Selectable = true;

    public event Action DragStarted;
    public event Action DragReleased;

    /// <summary>
    /// Slots whose templates decide availability; null when none are watched.
    /// </summary>
    private IEnumerable<BaseTroopSlot> watchedSlots;
	TroopTemplate selectedTroop;

    /// <summary>
    /// Invoked on every tap, even when the tapped troop is already selected or selection is off.
    /// </summary>
    public Action<TroopTemplate> HandleTroopTap;

    /// <summary>
    /// True only when every non-null watched slot holds a template.
    /// </summary>
    bool troopSlotsFull;

    public void Setup(List<TroopTemplate> troops)
    {
        // Null for an empty list; no cell is then highlighted and the detail component is left
        // alone.
        this.selectedTroop = troops.FirstOrDefault();

        if (this.DraggableTroopPrefab && this.Grid)
        {
            // The grid path wires taps and selection only; drag events and slot state are applied
            // by the table path and by HandleWatchedSlotTroopChange.
            ContentFiller.ContentFill(this.Grid.gameObject, this.DraggableTroopPrefab, this.draggableTroops, troops, (ui, troop) =>
            {
                ui.Setup(troop);
                ui.ResetTapEvent(() =>
                                 {
                    this.SetSelected(ui);
                });

                ui.SetSelected(this.Selectable && troop == this.selectedTroop);
            });

            if (this.Grid)
            {
                this.Grid.Reposition();
            }
        }
        else if (this.DraggableTroopPrefab && this.Table)
        {
            // Pooled cells are recycled as they scroll, so everything a cell shows, including slot
            // state, is reapplied here each time it is populated.
            this.Table.Populate(this.DraggableTroopPrefab, troops, (ui, troop) =>
            {
                ui.Setup(troop);
                ui.ResetTapEvent(() =>
                                 {
                    this.SetSelected(ui);
                });

                ui.SetSelected(this.Selectable && troop == this.selectedTroop);
                // Pooled cells can be populated more than once, so these handlers are removed
                // before being added again.
                ui.DragStart -= TriggerDragStarted;
                ui.DragRelease -= TriggerDragReleased;
                ui.DragStart += TriggerDragStarted;
                ui.DragRelease += TriggerDragReleased;

                // Pooled cells are appended here only once, however often they are populated.
                if (!this.draggableTroops.Contains(ui))
                    this.draggableTroops.Add(ui);

                if (this.watchedSlots != null)
                {
                    // The same rules as HandleWatchedSlotTroopChange, applied to this one cell.
                    this.troopSlotsFull = true;

                    List<TroopTemplate> templates = new List<TroopTemplate>();
                    if (this.watchedSlots != null)
                    {
                        foreach (var slot in this.watchedSlots)
                        {
                            if (slot != null)
                            {
	                            if (slot.TroopTemplate != null)
	                                templates.Add(slot.TroopTemplate);
	                            else
	                                this.troopSlotsFull = false;
                            }
                        }
                    }

                    var isSelected = this.SelectedTroopsContainsExactMatch(templates, ui.Troop);
                    ui.SetSelected(isSelected);
                    if(!isSelected)
                        ui.SetLocked(this.SelectedTroopsContainsMatchingId(templates, ui.Troop));
                    else
                        ui.SetLocked(false);

                    if (this.troopSlotsFull)
	                    ui.SetAvailable(ui.IsSelected());
					else
	                    ui.SetAvailable(!ui.IsLocked());
                }
            });
        }
        
        if (this.troopDetail && this.selectedTroop != null)
		{
			this.troopDetail.Setup(this.selectedTroop.troopUpgradePath);
		}
    }

    /// <summary>
    /// A destroyed selector stays silent for events still raised by its cells.
    /// </summary>
    void TriggerDragStarted()
    {
        if (this && this.DragStarted != null)
            this.DragStarted();
    }

    void TriggerDragReleased()
    {
        if (this && this.DragReleased != null)
            this.DragReleased();
    }

    /// <summary>
    /// True when any listed template has the same id, or shares the same troopIdentity instance,
    /// meaning another template of the same identity is already placed. False when the troop or its
    /// path is null.
    /// </summary>
    private bool SelectedTroopsContainsMatchingId(IEnumerable<TroopTemplate> troops, TroopTemplate troop)
    {
        if (troops != null && troop != null && troop.troopUpgradePath != null)
        {
            foreach(var troopFromList in troops){
                if(troopFromList != null){
                    if(troopFromList.id == troop.id)
                        return true;
                    if(troopFromList.troopUpgradePath != null && troopFromList.troopUpgradePath.troopIdentity != null)
                        if(troopFromList.troopUpgradePath.troopIdentity == troop.troopUpgradePath.troopIdentity)
                            return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Matches on id only, but still returns false when the troop has no path.
    /// </summary>
    private bool SelectedTroopsContainsExactMatch(IEnumerable<TroopTemplate> troops, TroopTemplate troop)
    {
        if (troops != null && troop != null && troop.troopUpgradePath != null)
        {
            foreach(var troopFromList in troops){
                if(troopFromList != null){
                    if(troopFromList.id == troop.id)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Ignored for a non-selectable selector or a repeat tap on the selected troop; otherwise
    /// updates the detail view and the highlights.
    /// </summary>
    private void SetSelected(BaseDraggableTroop draggableTroop)
    {
        if (this.Selectable && draggableTroop.Troop != this.selectedTroop)
        {
            this.selectedTroop = draggableTroop.Troop;
            if (this.troopDetail && this.selectedTroop != null)
            {
                this.troopDetail.Setup(this.selectedTroop.troopUpgradePath);
            }

            foreach (var tc in this.draggableTroops)
            {
                if (tc)
                {
                    tc.SetSelected(tc.Troop == this.selectedTroop);
                }
            }

            if (this.Table)
            {
                // Visible table cells are also reached through their DraggableTroopContainer and
                // highlighted by the same rule.
                foreach (var c in this.Table.VisibleCells)
                {
                    var trooper = c.GetComponent<DraggableTroopContainer>();

                    if (trooper.DraggableTroop)
                    {
                        trooper.DraggableTroop.SetSelected(trooper.DraggableTroop.Troop == this.selectedTroop);
                    }
                }
            }
        }

        if (this.HandleTroopTap != null)
            this.HandleTroopTap(draggableTroop.Troop);
    }

    /// <summary>
    /// Linear search by reference; returns null when no cell shows that template.
    /// </summary>
    public BaseDraggableTroop GetDraggableTroop(TroopTemplate troopTemplate)
    {
        foreach (BaseDraggableTroop dt in this.draggableTroops)
        {
            if (dt != null && dt.Troop == troopTemplate)
            {
                return dt;
            }
        }
        return null;
    }

    /// <summary>
    /// Detaches from each watched slot and forgets them, so later slot changes no longer reach this
    /// selector.
    /// </summary>
    private void UnwatchSlots()
    {
        if (watchedSlots != null)
        {
            foreach (var slot in this.watchedSlots)
            {
                slot.TroopChanged -= this.HandleWatchedSlotTroopChange;
            }
            this.watchedSlots = null;
        }
    }

    void OnDestroy()
    {
        this.UnwatchSlots();
    }

    /// <summary>
    /// Replaces any previous watch, applies the current slot state at once, then follows later
    /// changes.
    /// </summary>
    public void WatchSlotsToMakeUnavailable<SlotType>(List<SlotType> slots) where SlotType : BaseTroopSlot
    {
        this.UnwatchSlots();

        this.watchedSlots = slots.Cast<BaseTroopSlot>();

        this.HandleWatchedSlotTroopChange();

        foreach (var slot in this.watchedSlots)
        {
            slot.TroopChanged += this.HandleWatchedSlotTroopChange;
        }
    }

    /// <summary>
    /// With three slots holding A, B and nothing, the slots are not full. The cells for A and B
    /// show as selected, a template sharing A's identity is locked and unavailable, and an
    /// unrelated troop stays available. Once the third slot is filled, only the three selected
    /// cells stay available.
    /// </summary>
    private void HandleWatchedSlotTroopChange()
    {
        this.troopSlotsFull = true;

        List<TroopTemplate> templates = new List<TroopTemplate>();
        if (this.watchedSlots != null)
        {
            foreach (var slot in this.watchedSlots)
            {
                if (slot != null)
                {
					if (slot.TroopTemplate != null)
						templates.Add(slot.TroopTemplate);
					else
						this.troopSlotsFull = false;
				}
            }
        }

        foreach (var troopContainer in this.draggableTroops)
        {
            var isSelected = this.SelectedTroopsContainsExactMatch(templates, troopContainer.Troop);
            troopContainer.SetSelected(isSelected);
            if(!isSelected)
                troopContainer.SetLocked(this.SelectedTroopsContainsMatchingId(templates, troopContainer.Troop));
            else
                troopContainer.SetLocked(false);

            if (this.troopSlotsFull)
                troopContainer.SetAvailable(troopContainer.IsSelected());
            else
                troopContainer.SetAvailable(!troopContainer.IsLocked());
        }
    }

    /// <summary>
    /// Counts only cells that are not destroyed and whose own GameObject is active, in list order.
    /// </summary>
    public List<TroopTemplate> GetTroopsAvailable()
    {
        return this.draggableTroops.FindAll(tc => tc && tc.gameObject.activeSelf).ConvertAll(tc => tc.Troop);
    }
}
