/*
 * Shows one troop's portrait, technique, status text and XP progress for an upgrade path, and
 * keeps that display current while the player's troops change. Setup looks up the player's owned
 * level for the path, derives a state from it and picks the template and label to show. Start
 * subscribes to the profile's upgrade and spark events, Setup adds a TroopsChanged subscription
 * for the portrait's counter, and OnDestroy removes all four. The level-change handler re-runs
 * Setup only for events on the path currently shown, which it finds through GetUpgradePath.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class TroopDetailComponent : MonoBehaviour
{
    [SymbolInternal]
    public PortraitPanelSymbol Portrait;
    [SymbolInternal]
    public PortraitPanelSymbol Technique;
    [SymbolInternal]
    public UILabel statusLabel;
    [SymbolInternal]
    public UIProgressBar progressBar;
    public TroopXpGain xpGain;

    public TroopUpgradePath UpgradePath { get; private set; }

    /// <summary>
    /// Player's saved level for the shown path, null while the troop is not owned; set by Setup and
    /// by level-change events, and preferred by GetUpgradePath over the portrait's template.
    /// </summary>
    private TroopLevelTO ownedTroop;
    /// <summary>
    /// Troop collection captured in Start; if no profile existed then it stays null, so no events
    /// are subscribed and Setup adds no TroopsChanged handler.
    /// </summary>
    private PlayerTroops profileTroops;

    private void Awake()
    {
        // Falls back to a PortraitPanelSymbol on the same GameObject when none was assigned.
        if(!Portrait)
        {
            Portrait = GetComponent<PortraitPanelSymbol>();
        }
    }
    void Start()
    {
        var profile = Session.Instance.Profile;
        if(profile != null)
        {
            profileTroops = profile.Troops;
            if(profileTroops != null)
            {
                profileTroops.UpgradeFinished += HandleTroopLevelChange;
                profileTroops.UpgradeStarted += HandleTroopLevelChange;
                profileTroops.OnSparkAdded += HandleTroopLevelChange;
            }
        }
    }
    void OnDestroy()
    {
        if(profileTroops != null)
        {
            profileTroops.UpgradeFinished -= HandleTroopLevelChange;
            profileTroops.UpgradeStarted -= HandleTroopLevelChange;
            profileTroops.OnSparkAdded -= HandleTroopLevelChange;
            profileTroops.TroopsChanged -= HandleTroopChanged;
        }
    }
    /// <summary>
    /// Prefers the template of the owned level and falls back to whatever the portrait currently
    /// shows; returns null when neither yields a template.
    /// </summary>
    TroopUpgradePath GetUpgradePath()
    {
        TroopTemplate troopLevel = null;
        if (ownedTroop != null)
            troopLevel = TroopUtils.GetTemplate(ownedTroop);
        if(troopLevel == null)
            troopLevel = Portrait.TroopTemplate;
        TroopUpgradePath upgradePath = null;
        if (troopLevel != null)
            upgradePath = troopLevel.troopUpgradePath;
        return upgradePath;
    }
    void HandleTroopLevelChange(int dummy, TroopLevelTO troopLevel)
    {
        // Unity's bool conversion is false once this component is destroyed, so events raised
        // after destruction are ignored.
        if(this)
        {
            TroopUpgradePath upgradePath = GetUpgradePath();
            var template = TroopUtils.GetTemplate(troopLevel);
            // Events for troops on other upgrade paths are ignored; a matching event adopts the
            // new level and redraws.
            if(template.troopUpgradePath == upgradePath)
            {
                ownedTroop = troopLevel;
                if(troopLevel == ownedTroop)
                    Setup(upgradePath);
            }
        }
    }
    /// <summary>
    /// Requires a loaded profile and a non-null path. troopToShow stays null for a missing troop,
    /// which makes the portrait fall back to the unknown-name text.
    /// </summary>
    public void Setup(TroopUpgradePath upgradePath)
    {
        UpgradePath = upgradePath;
        TroopTemplate troopToShow = null;
        // Hidden first, so a state that matches none of the branches below leaves the label
        // hidden.
        GameObjectUtils.SetActiveIfExists(statusLabel, false);
        var playerTroops = Session.Instance.Profile.Troops;
        ownedTroop = playerTroops.GetTroopLevelByUpgradePathId(upgradePath.id);
        TroopUtils.TroopState state = TroopUtils.GetTroopState(ownedTroop);

        if(TroopUtils.HasState(state, TroopUtils.TroopState.MissingInAction))
        {
            PopulateUtil.Activate(statusLabel, Lang.Tran("transformer-availability-missing", "MIA"));
        }
        else if(TroopUtils.HasState(state, TroopUtils.TroopState.StasisLocked))
        {
            // A locked troop is previewed at level 1 of its path, with the progress bar hidden.
            troopToShow = TroopUtils.GetTroopLevel(upgradePath, 1);
            PopulateUtil.Activate(statusLabel, Lang.Tran("transformer-availability-locked", "Stasis Locked"));
            GameObjectUtils.SetActiveIfExists(progressBar, false);
        }
        else if(TroopUtils.HasState(state, TroopUtils.TroopState.Unlocked))
        {
            troopToShow = TroopUtils.GetTemplate(ownedTroop);
            PopulateUtil.Activate(statusLabel, Lang.Tran("transformer-class-level", 
                new Dictionary<string, string>
                {   { "Class", upgradePath.troopIdentity != null &&
                               upgradePath.troopIdentity.troopClass != null ?
                                Lang.Tran(upgradePath.troopIdentity.troopClass.name) : "???" },
					{ "Level", StringUtils.AddCommasToNumber(troopToShow.level) }
                }, "[Class] Lvl [Level]"));

            // The class-and-level text is replaced by the first of these states that applies, in
            // this priority order; only the final Ready case fills the progress bar.
            if (TroopUtils.HasState(state, TroopUtils.TroopState.IsOnDefense))
                PopulateUtil.Activate(statusLabel, Lang.Tran("transformer-availability-ondefense", "On Defense"));
            else if (TroopUtils.HasState(state, TroopUtils.TroopState.IsOnDispatch))
                PopulateUtil.Activate(statusLabel, Lang.Tran("transformer-availability-ondispatch", "On Mission"));
            else if (TroopUtils.HasState(state, TroopUtils.TroopState.Maximum))
                PopulateUtil.Activate(statusLabel, Lang.Tran("troopxp-max", "MAX"));
            else if (TroopUtils.HasState(state, TroopUtils.TroopState.StageUpgradeAvailable))
                PopulateUtil.Activate(statusLabel, Lang.Tran("troopxp-needsstageupgrade", "NEED STAGE UPGRADE"));
            else if (TroopUtils.HasState(state, TroopUtils.TroopState.Upgradeable))
                PopulateUtil.Activate(statusLabel, Lang.Tran("troopxp-needsupgrade", "NEED UPGRADE"));
            else
            {
                PopulateUtil.Activate(statusLabel, Lang.Tran("transformer-availability-ready", "Ready"));
                var nextLevel = TroopUtils.GetNextLevel(troopToShow);
                if (this.progressBar != null)
                    this.progressBar.value = (float)TroopUtils.GetEffectiveXp(ownedTroop) / nextLevel.xpRequired;
            }
        }

        if(Portrait)
        {
            Portrait.SetTemplate(troopToShow);
            if (troopToShow == null)
                Portrait.GetComponent<LabelSymbol>().SetText(Lang.Tran("transformer-unknown-name", "???"));
        }
        if (this.Portrait != null && this.Portrait.Rooster != null)
        {
            this.Portrait.Rooster.RefreshEveryFrame = false;
            this.Portrait.Rooster.SetRoosterFormula(() => TroopUtils.GetRoosterValue(upgradePath)); // We set the new lambda every time to avoid clobbering previously used xps
            if (profileTroops != null)
            {
                // Removing before adding keeps repeated Setup calls from stacking duplicate
                // handlers.
                profileTroops.TroopsChanged -= HandleTroopChanged;
                profileTroops.TroopsChanged += HandleTroopChanged;
            }
        }

        if(Technique)
        {
            // The technique symbol is visible only when the shown template has a technique.
            GameObjectUtils.SetActiveIfExists(Technique,
				EntityConfigUtils.GetTechnique(troopToShow) != null);
            Technique.SetTemplate(EntityConfigUtils.GetTechnique(troopToShow));
        }
    }
    /// <summary>
    /// Recomputes the portrait's counter from the formula installed in Setup.
    /// </summary>
    private void HandleTroopChanged()
    {
        if(Portrait != null && Portrait.Rooster != null)
            this.Portrait.Rooster.Refresh();
    }
}
