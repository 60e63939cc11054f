/*
 * Displays one troop cell: a portrait, a button that refreshes the badge and reports the troop, a
 * selected marker, and a badge whose value comes from a replaceable formula. By default the badge
 * shows 1 for a troop the profile has not viewed yet and 0 otherwise.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;

/// <summary>
/// A TroopGrid Item
/// </summary>
public class TroopSelectorGridItem : MonoBehaviour
{

    [SerializeField]
    ButtonSymbol Button;

    [SerializeField]
    PortraitPanelSymbol Portrait;

    [SerializeField]
    GameObject SelectedRooster;

    [SerializeField]
    RoosterSymbol Rooster;

    bool Selected = false;

    public void Awake()
    {
        if(Rooster != null)
        {
            // The default formula is installed on wake; SetRoosterFormula can replace it later, as
            // the get-more item does.
            Rooster.SetRoosterFormula(DefaultRoosterFormula);
        }
    }

    /// <summary>
    /// A null item gives a cell with no template, which is how the grid's front items are set up.
    /// </summary>
    public void Setup(TroopTemplate item, Action<TroopTemplate> onTroopSelected, bool selected = false)
    {
        this.Selected = selected;
        if (Portrait)
        {
            Portrait.SetTemplate(item, false);
        }
        if (Button)
        {
            Button.ResetOnClick((sym) => {
                RefreshRooster();
                onTroopSelected(item);
            });
        }
        RefreshRooster();
        GameObjectUtils.SetActiveIfExists(SelectedRooster, this.Selected);
    }

    private void RefreshRooster()
    {
        if (Rooster != null)
        {
            Rooster.Refresh();
        }
    }

    public TroopTemplate GetTroopTemplate()
    {
        return Portrait != null ? Portrait.TroopTemplate : null;
    }

    /// <summary>
    /// Returns 1 only for an unselected cell whose troop has an upgrade path and has not been
    /// viewed in a loaded profile; e.g. the highlighted current troop shows 0.
    /// </summary>
    public int DefaultRoosterFormula()
    {
        if (!Selected && Portrait != null) {
            var template = Portrait.TroopTemplate;
            if (template != null && template.troopUpgradePath != null)
            {
                if (Session.HasProfile && Session.Instance.Profile.Troops != null)
                {
                    return Session.Instance.Profile.RoosterData.HasTroopBeenViewed(template.troopUpgradePath_id) ? 0 : 1; 
                }
            }
        }
        return 0;
    }
    public void SetRoosterFormula(RoosterDelegate roosterFormula) {
        if (Rooster != null) {
            Rooster.SetRoosterFormula(roosterFormula);
        }
    }
}
