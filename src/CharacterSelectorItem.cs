/*
 * Shows one troop entry in a selector. It holds an upgrade path, shows the owned template (or
 * level 1) in its portraits, and passes the troop's state to its status enablers and tooltips.
 * SetUpgradePath stores the path, refreshes the entry and subscribes to four profile troop events.
 * OnDestroy removes those subscriptions. An event refreshes the entry only when the troop it
 * carries belongs to this item's path. SetSelected toggles the selection marker and refreshes,
 * because the enablers receive IsSelected.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using UnityEngine;


public class CharacterSelectorItem : MonoBehaviour
{
    [Serializable]
    public class StatusActive
    {
    }
    

    [SerializeField]
    private GameObject selected = null;
    [SerializeField]
    private PortraitPanelSymbol[] portraits = null;
    /// <summary>
    /// Starts as an empty array, so the loop in UpdateTroopStatus can run without a null check.
    /// </summary>
    [SerializeField]
    private BasicToolTip[] tooltips = new BasicToolTip[]{};
    [SerializeField]
    private TroopStatusEnabler[]    troopStatusEnablers = new TroopStatusEnabler[] { };

    public TroopUpgradePath UpgradePath { get; private set; }

    /// <summary>
    /// True only when a marker object is assigned and that object is itself active.
    /// </summary>
    public bool             IsSelected { get { return selected != null && selected.activeSelf; } }

    void Awake()
    {
        // Auto-fetch children if not set, so we don't need to specify so many references in editor
        if (portraits == null || portraits.Length == 0)
        {
            portraits = GetComponentsInChildren<PortraitPanelSymbol>();
        }
    }

    public void SetUpgradePath(TroopUpgradePath upgradePath)
    {
        UpgradePath = upgradePath;

        UpdateTroopStatus();

        // Listen to status changes
        if (Session.HasProfile)
        {
            PlayerTroops   troops = Session.Instance.Profile.Troops;
            // Removing the handlers before adding them keeps repeated SetUpgradePath calls from
            // stacking subscriptions. In C#, removing a delegate that was never added does
            // nothing.
            troops.OnTechniqueLevelUpgraded -= PlayerTroops_StatusChange;
            troops.UpgradeStarted -= PlayerTroops_StatusChange;
            troops.UpgradeFinished -= PlayerTroops_StatusChange;
            troops.OnSparkAdded -= PlayerTroops_StatusChange;

            troops.OnTechniqueLevelUpgraded += PlayerTroops_StatusChange;
            troops.UpgradeStarted += PlayerTroops_StatusChange;
            troops.UpgradeFinished += PlayerTroops_StatusChange;
            troops.OnSparkAdded += PlayerTroops_StatusChange;
        }
    }

    void OnDestroy()
    {
        if (Session.HasProfile)
        {
            PlayerTroops    troops = Session.Instance.Profile.Troops;
            troops.OnTechniqueLevelUpgraded -= PlayerTroops_StatusChange;
            troops.UpgradeStarted -= PlayerTroops_StatusChange;
            troops.UpgradeFinished -= PlayerTroops_StatusChange;
            troops.OnSparkAdded -= PlayerTroops_StatusChange;
        }
    }

    void PlayerTroops_StatusChange(int dummy, TroopLevelTO troopLevel)
    {
        // Unity's overloaded == reports a destroyed object as null, so this test catches callbacks
        // that reach a destroyed item.
        if (this == null)
        {
            // Sometimes I've been seeing that the character selector items were already destroyed when receiving the callback
            return;
        }

        // Uses the template of the current level, or the target level when there is none.
        TroopTemplate   template = TroopUtils.GetTemplate(troopLevel) ?? TroopUtils.GetTargetTemplate(troopLevel);
        if (template.troopUpgradePath == UpgradePath)
        {
            UpdateTroopStatus();
        }
    }

    void UpdateTroopStatus()
    {
        TroopTemplate   displayTemplate = null;
        UserProfile profile = Session.Instance.Profile;
        displayTemplate = profile.Troops.GetOwnedTroopTemplate(UpgradePath);
        // When the player owns no template for the path, level 1 of the path is shown.
        if (displayTemplate == null)
        {
            displayTemplate = TroopUtils.GetTroopLevel(UpgradePath, 1);
        }

        // Update the portraits
        if (portraits != null)
        {
            foreach (var p in portraits)
            {
                p.SetTemplate(displayTemplate, false);
            }
        }

        // Portraits are updated even without a path. Enablers and tooltips are updated only when a
        // path is set.
        if (UpgradePath != null)
        {
            TroopUtils.TroopState   troopState = TroopUtils.TroopState.None;
            TroopLevelTO    troopLevel = null;
            {
                UserProfile userProfile = Session.Instance.Profile;
                troopLevel = userProfile.Troops.GetTroopLevelByUpgradePathId(UpgradePath.id);
                troopState = TroopUtils.GetTroopState(troopLevel);
            }

            // TroopStatusEnabler
            foreach (var t in troopStatusEnablers)
            {
                if (t != null)
                {
                    // Each enabler gets the selection flag as well as the state, which is why
                    // SetSelected must refresh.
                    t.Setup(troopState, IsSelected);
                }
            }

            // Tooltips
            foreach (var t in tooltips)
            {
                if (t != null)
                {
                    t.SetTroop(displayTemplate, troopLevel, troopState);
                }
            }
        }
    }

    public void SetSelected(bool isSelected)
    {
        GameObjectUtils.SetActiveIfExists(selected, isSelected);
        // Refreshes after toggling, so the enablers see the new IsSelected value.
        UpdateTroopStatus();
    }

    public void OnInfoClicked()
    {
    }
}
