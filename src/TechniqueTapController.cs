/*
 * Tracks one selected troop for a tap-to-cast technique and draws overlays for it: a highlight and
 * a range circle parented to the troop's view, and one marker per valid target. SetSelectedTroop
 * toggles the selection, adds or removes a tick-rate slow-down and swaps HUD objects, while Update
 * drops the selection when the troop or world no longer allows it and otherwise refreshes the
 * overlays each frame. Target markers are placed from GetValidTargetsForTroop, and
 * IsValidTargetAtMousePoint tests the pointer against those markers, or against freshly computed
 * targets when no marker pool exists. Which overlays appear, the slow-down, HUD hiding and the
 * pick radius all come from GameFeatures settings.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the player pick a troop for a technique and highlights the troop, its range and valid
/// targets.
/// </summary>
public class TechniqueTapController : MonoBehaviour
{

    /// <summary>
    /// Currently selected troop, null when none. The cached view component, overlays and radius
    /// belong to this selection and are reset with it.
    /// </summary>
    TileEntity selectedTroop;

    public TileEntity GetSelectedTroop()
    {
        return selectedTroop;
    }

    public GameObject TroopOverlayPrefab;
    public GameObject TroopRadiusOverlayPrefab;
    public GameObject BuildingOverlayPrefab;
    /// <summary>
    /// Created lazily in RefreshSelectedOverlays and destroyed in RemoveOverlaysFromSelected; a
    /// null field means the overlay is created on the next refresh.
    /// </summary>
    GameObject troopOverlay;
    GameObject troopRadiusOverlay;
    /// <summary>
    /// Pool of target markers. It is null until the first refresh with target highlighting on and
    /// is set back to null on deselect, and IsValidTargetAtMousePoint uses that null to choose its
    /// path.
    /// </summary>
    List<GameObject> buildingOverlays;

    /// <summary>
    /// These two lists are toggled opposite to each other while a troop is selected, and only when
    /// TechniqueTap_HideHud is on.
    /// </summary>
    public List<GameObject> hideWhileActive;
    public List<GameObject> showWhileActive;

    // save viewComp of the selected troop
    ViewComponent viewComp;
    /// <summary>
    /// Range used to scale the radius overlay; a negative value means it has not yet been computed
    /// for the current selection.
    /// </summary>
    private float troopRadius = -1;

    void Update()
    {
        if (selectedTroop != null)
        {
            // Selection is dropped when the troop dies, is removed, or techniques are no longer
            // allowed.
            if (selectedTroop.IsRemoved || !selectedTroop.Status.Alive || !selectedTroop.World.MayDeployTechnique())
            {
                SetSelectedTroop(null);
            }
            else
            {
                RefreshSelectedOverlays();
            }
        }
    }

    /// <summary>
    /// Returns the resulting selection, which is null when the same troop is passed again. Old
    /// overlays are removed before the field changes because that step also resets the cached view
    /// and radius, and overlays for the new troop are built right away rather than on the next
    /// Update.
    /// </summary>
    public TileEntity SetSelectedTroop(TileEntity selected)
    {
        // unselect if it's the same troop
        if (selected == selectedTroop)
            selected = null;

        if (selectedTroop != null)
        {
            RemoveOverlaysFromSelected();
        }
        selectedTroop = selected;
        RefreshSelectedOverlays();
        if (selected != null)
        {
            // Example: a tick rate of 0.5 slows ticks while selected, and a value of 1 or more
            // adds no multiplier.
            float tickRate = GameFeatures.Instance.TechniqueTap_TickRate;
            // Only slow-down values below 1 are applied; the modifier is always removed on
            // deselect.
            if (tickRate < 1)
                WorldView.Current.AddTickRateMultiplier(TickRateModifier.TechniqueTap, tickRate);
        }
        else
            WorldView.Current.RemoveTickRateMultiplier(TickRateModifier.TechniqueTap);


        // hide or show the HUD
        if (GameFeatures.Instance.TechniqueTap_HideHud)
        {
            if (hideWhileActive != null)
            {
                foreach (GameObject go in hideWhileActive)
                {
                    if (go != null)
                        go.SetActive(selectedTroop == null);
                }
            }
            if (showWhileActive != null)
            {
                foreach (GameObject go in showWhileActive)
                {
                    if (go != null)
                        go.SetActive(selectedTroop != null);
                }
            }
        }
        return selectedTroop;
    }

    /// <summary>
    /// Called each frame while the selection is valid; each troop overlay is created only when its
    /// field is null, so repeated calls mainly reposition target markers.
    /// </summary>
    private void RefreshSelectedOverlays()
    {
        if (selectedTroop != null)
        {
            // The view component is cached until the selection is cleared.
            if (viewComp == null)
            {
                // When no view is found, the highlight and radius overlays are skipped this frame
                // and retried on the next call; target markers do not need the view.
                EntityView view = WorldView.Current.FindView(selectedTroop);
                if (view != null)
                    viewComp = view.FindViewComponent<TroopViewComponent>();
            }
            if (viewComp != null)
            {
                if (GameFeatures.Instance.TechniqueTap_HighlightSelectedTroop && TroopOverlayPrefab != null)
                {
                    if (troopOverlay == null)
                    {
                        troopOverlay = GameObject.Instantiate(TroopOverlayPrefab);
                        // Parenting at local position zero makes the overlay follow the troop view
                        // as it moves.
                        troopOverlay.transform.parent = viewComp.transform;
                        troopOverlay.transform.localPosition = Vector3.zero;
                    }
                }
                if (GameFeatures.Instance.TechniqueTap_HighlightSelectedTroopRadius && TroopRadiusOverlayPrefab != null)
                {
                    if (troopRadiusOverlay == null)
                    {
                        troopRadiusOverlay = GameObject.Instantiate(TroopRadiusOverlayPrefab);
                        troopRadiusOverlay.transform.parent = viewComp.transform;
                        troopRadiusOverlay.transform.localPosition = Vector3.zero;
                        if (troopRadius < 0)
                        {
                            // Radius defaults to 1 when the troop has no technique, and is
                            // computed once per selection.
                            troopRadius = 1;
                            // Example: a technique range of 3 gives troopRadius 3, and under a
                            // view scaled 2 on each axis the overlay's local scale becomes 1.5.
                            if (selectedTroop != null && selectedTroop.TemplateAsTroop != null && EntityConfigUtils.GetTechnique(selectedTroop.TemplateAsTroop) != null)
                            {
                                troopRadius = EntityConfigUtils.GetTechnique(selectedTroop.TemplateAsTroop).techniqueRange;
                            }
                        }
                        // Divided by the parent scale so the overlay keeps its world size under
                        // the troop view.
                        troopRadiusOverlay.transform.localScale = new Vector3(
                        troopRadius / viewComp.transform.localScale.x,
                        troopRadius / viewComp.transform.localScale.y,
                        troopRadius / viewComp.transform.localScale.z);
                    }
                }
            }
            if (GameFeatures.Instance.TechniqueTap_HighlightSelectedTroopTargets && BuildingOverlayPrefab != null)
            {
                if (buildingOverlays == null)
                {
                    buildingOverlays = new List<GameObject>();
                }

                // Targets are recomputed on every refresh, so markers follow moving targets and
                // drop ones that no longer qualify.
                List<TileEntity> validTargets = GetValidTargetsForTroop(selectedTroop);
                // Overlays are reused; extra ones beyond the target count are hidden, not
                // destroyed.
                for (int i = 0; i < validTargets.Count || i < buildingOverlays.Count; i++)
                {
                    // The loop runs to the larger of the two counts: indices past the pool create
                    // markers, and indices past the targets hide leftovers. Example: 2 targets
                    // with a pool of 4 show markers 0 and 1 and hide 2 and 3.
                    GameObject overlay = null;
                    if (i < buildingOverlays.Count)
                    {
                        overlay = buildingOverlays[i];
                    }
                    else
                    {
                        overlay = GameObject.Instantiate(BuildingOverlayPrefab);
                        buildingOverlays.Add(overlay);
                    }
                    if (i < validTargets.Count)
                    {
                        overlay.SetActive(true);
                        TileEntity target = validTargets[i];
                        if (target != null)
                            overlay.transform.position = target.ProjectedViewPosition;
                    }
                    else
                    {
                        overlay.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects entities within the technique's range that the troop can cast its ability on and
    /// that have non-zero threat. When the ability lists preferences, the first pass keeps only
    /// entities carrying any of those tags, and if that finds none a second pass drops the tag
    /// filter. The list is empty when the troop has no technique or the technique has no ability.
    /// </summary>
    private List<TileEntity> GetValidTargetsForTroop(TileEntity tileEntity)
    {
        List<TileEntity> validTargets = new List<TileEntity>();
        TileWorld world = tileEntity.World;
        TechniqueTemplate technique = EntityConfigUtils.GetTechnique(tileEntity.TemplateAsTroop);
        if (technique != null)
        {
            AbilityTemplate ability = technique.abilityToCast;
            // Comparing squared distances avoids a square root per entity; e.g. range 4 accepts
            // squared distances below 16. The test is strict, so a target exactly at range is left
            // out.
            float target_range_sqr = technique.techniqueRange * technique.techniqueRange;
            if (ability != null)
            {
                bool has_preferences = ability.preferences != null && ability.preferences.Length > 0;
                List<TileEntity> entities = world.Entities.Entities;
                // prefer preferred targets in range first
                for (int i = entities.Count - 1; i >= 0; i--)
                {
                    TileEntity target = entities[i];
                    if (has_preferences && !target.HasAnyOptionalTag(ability.preferences)) continue;
                    // Targets with zero threat are never offered.
                    if (target.Status.Threat == 0) continue;
                    if (!tileEntity.Abilities.CanCastToTarget(target, ability)) continue;
                    float diff = (target.CenterPosition - tileEntity.CenterPosition).sqrMagnitude;
                    if (diff < target_range_sqr)
                    {
                        validTargets.Add(target);
                    }
                }
                if (validTargets.Count == 0)
                {
                    // Make a list of all valid targets
                    for (int i = entities.Count - 1; i >= 0; i--)
                    {
                        TileEntity target = entities[i];
                        if (target.Status.Threat == 0) continue;
                        if (!tileEntity.Abilities.CanCastToTarget(target, ability)) continue;
                        float diff = (target.CenterPosition - tileEntity.CenterPosition).sqrMagnitude;
                        if (diff < target_range_sqr)
                        {
                            validTargets.Add(target);
                        }
                    }
                }
            }
        }
        return validTargets;
    }

    /// <summary>
    /// Destroys every overlay and resets the cached radius and view component, so the next
    /// selection rebuilds all of them.
    /// </summary>
    private void RemoveOverlaysFromSelected()
    {
        if (troopOverlay != null)
        {
            UnityEngine.Object.Destroy(troopOverlay);
            troopOverlay = null;
        }
        if (troopRadiusOverlay != null)
        {
            UnityEngine.Object.Destroy(troopRadiusOverlay);
            troopRadiusOverlay = null;
        }
        troopRadius = -1;
        if (buildingOverlays != null)
        {
            foreach (GameObject overlay in buildingOverlays)
            {
                UnityEngine.Object.Destroy(overlay);
            }
            buildingOverlays = null;
        }

        viewComp = null;
    }

    /// <summary>
    /// True when the pointer lies within TechniqueTap_TargetSelectRadius of a shown target on the
    /// ground plane, or when TechniqueTap_TapAnywhere is on; inactive pooled markers are skipped.
    /// </summary>
    public bool IsValidTargetAtMousePoint(TileWorld world)
    {
        if(GameFeatures.Instance.TechniqueTap_TapAnywhere)
            return true;

        Vector3 pos = world.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, false);
        // The deploy position's y is moved into z to compare on the ground plane.
        pos.z = pos.y;
        pos.y = 0;
        

        // Example: a select radius of 2 accepts points with a squared distance below 4.
        float radiusSqr = GameFeatures.Instance.TechniqueTap_TargetSelectRadius * GameFeatures.Instance.TechniqueTap_TargetSelectRadius;

        // With overlays present their positions are used; otherwise targets are computed afresh
        // with swapped axes.
        if (buildingOverlays != null)
        {
            foreach (GameObject overlay in buildingOverlays)
            {
                if (!overlay.activeSelf) continue;
                Vector3 overlayPos = overlay.transform.position;
                // The marker's height is dropped to match the flattened pointer position.
                overlayPos.y = 0;
                float mag = (overlayPos - pos).sqrMagnitude;
                if (mag < radiusSqr)
                {
                    return true;
                }
            }
        }
        else
        {
            var validTargets = GetValidTargetsForTroop(selectedTroop);
            for (int i = 0; i < validTargets.Count; i++)
            {
                TileEntity target = validTargets[i];
                Vector3 overlayPos = target.CenterPosition;
                Vector3 swappedOverlayPos = new Vector3(overlayPos.x, overlayPos.z, overlayPos.y);
                float mag = (swappedOverlayPos - pos).sqrMagnitude;
                if (mag < radiusSqr)
                {
                    return true;
                }
            }

        }

        return false;
    }
}
