/*
 * Shows one troop upgrade path in an armoury dialog: the cost, duration, next-level weapon model
 * and damage-or-healing stat when an upgrade is available, and a countdown while an upgrade runs.
 * SetTroop is the single refresh point, called by Start, by the selector's tap event, by the
 * profile troop collection's upgrade and change events, and after each upgrade action. The troop
 * and upgradingFinishTime fields carry the shown state between refreshes, and the finish button
 * reads upgradingFinishTime to choose between paying to skip and finishing. Start subscribes three
 * collection events and OnDestroy removes the same three handlers.
 */
using UnityEngine;
using System;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class ArmouryDialog : BaseDialog {
    [SerializeField] CharacterSelectorSymbol characterSelector;
    [SerializeField] TroopStatusEnabler[] enablers;

    /// <summary>
    /// Template of the owned level for the shown path, replaced on every SetTroop; the upgrade
    /// handlers read its id and troopUpgradePath, so SetTroop must have run before they act.
    /// </summary>
    TroopTemplate troop;

    [SerializeField] GameObject notOtherUpgrading;
    [SerializeField] GameObject otherUpgrading;

    [SerializeField] UpgradeButton finishUpgradeButton;
    [SerializeField] Countdown upgradingCountdown;
    /// <summary>
    /// Holds a value only while the shown troop is upgrading; UpgradeButtonClicked ignores clicks
    /// while it is null.
    /// </summary>
    DateTime? upgradingFinishTime;

    [SerializeField] ResourceAmountSymbol upgradeCostAmount;
    [SerializeField] UILabel upgradeTimeLabel;

    [SerializeField] SAUICameraWidget weapon3dView;

    [SerializeField] StatBarSymbol weaponStatBar;
    
    [SerializeField] UpgradeButton upgradeButton;

    /// <summary>
    /// Each hook is guarded so a prefab without that element still works; selector taps go through
    /// SetTroopFromSelector so the selector is not told to reselect what it just reported.
    /// </summary>
    void Awake() {
        if (characterSelector) {
            characterSelector.TroopTapped += SetTroopFromSelector;
        }
        if (finishUpgradeButton) {
            finishUpgradeButton.MultiButton.Clicked += (btn) => {
                UpgradeButtonClicked();
            };
        }
        if (upgradeButton != null) {
            upgradeButton.MultiButton.Clicked += (btn) => {
                HandleStartUpgrade();
            };
        }
    }

    /// <summary>
    /// Lets callers load the dialog asset ahead of Show, reporting progress through onProgress.
    /// </summary>
    public static Coroutine Preload(Action<float, float, string> onProgress = null) {
        return ResourceLoader.Instance.PreloadBySingleAssetId(config => config.uiConfig.armouryDialog_id, onProgress);
    }

    public static void Show() {
        Logger.LogCh("UI", "ArmouryDialog.Show");
        ResourceLoader.Instance.LoadAsyncWithTransition(
            config => config.uiConfig.armouryDialog,
            dialogPrefab => {
                // A failed load leaves no dialog added and shows nothing.
                if (dialogPrefab != null) {
                    RootUI.AddDialogPrefab<ArmouryDialog>(dialogPrefab);
                }
            });
    }

    protected override void Start() {
        base.Start();
        // The background view must exist before SetTroop runs, because SetTroop ends by handing
        // the troop to its Instance.
        DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Ensure(Config.Shared.uiConfig.armouryBackground);
        if (Session.HasProfile) {
            var troopsCollection = Session.Instance.Profile.Troops;

            string upgradingTroopId = troopsCollection.GetUpgradingTroopId();
            TroopTemplate upgradingTroop = Config.Shared.GetTroopById(upgradingTroopId);
            // Opens on the troop currently upgrading; if no troop is upgrading, the null template
            // falls through to the selector's first path.
            TroopUpgradePath path = upgradingTroop?.troopUpgradePath ?? characterSelector.UpgradePaths.FirstOrDefault();

            SetTroop(path);

            // These three subscriptions are mirrored by the removals in OnDestroy, so any event
            // added here needs a matching removal there.
            troopsCollection.UpgradeStarted += HandleProfileTroopsChange;
            troopsCollection.UpgradeFinished += HandleProfileTroopsChange;
            troopsCollection.TroopsChanged += HandleProfileTroopsChange;
            // Runs after subscribing, so any TroopsChanged event raised here refreshes the view.
            troopsCollection.AutoUnlockSlots();
        }
    }

    void OnDestroy() {
        if (Session.HasProfile) {
            var troopsCollection = Session.Instance.Profile.Troops;
            troopsCollection.UpgradeStarted -= HandleProfileTroopsChange;
            troopsCollection.UpgradeFinished -= HandleProfileTroopsChange;
            troopsCollection.TroopsChanged -= HandleProfileTroopsChange;
        }
    }

    /// <summary>
    /// The template is looked up as the current level, then as the target level. The view refreshes
    /// only when the changed level belongs to the path on show: an upgrade started on path A while
    /// path B is shown leaves the view untouched.
    /// </summary>
    void HandleProfileTroopsChange(int slowIndex, TroopLevelTO troopLevel) {
        TroopUpgradePath path = (TroopUtils.GetTemplate(troopLevel)
            ?? TroopUtils.GetTargetTemplate(troopLevel)).troopUpgradePath;
        if (troop != null && path == troop.troopUpgradePath) {
            SetTroop(troop.troopUpgradePath);
        }
    }

    /// <summary>
    /// Overload for events with no arguments; it refreshes whenever a troop is shown.
    /// </summary>
    void HandleProfileTroopsChange() {
        if (troop != null) {
            SetTroop(troop.troopUpgradePath);
        }
    }

    void SetTroopFromSelector(TroopUpgradePath upgradePath) {
        // The selector is the source of this path, so it is not set back into it.
        SetTroop(upgradePath, setInSelector: false);
    }

    void SetTroop(TroopUpgradePath upgradePath, bool setInSelector = true) {
        if (setInSelector) {
            characterSelector.SetSelectedUpgradePath(upgradePath);
        }

        // Without a session only the selector is updated and every other widget keeps its last
        // values.
        if (Session.Exists) {
            var troopsCollection = Session.Instance.Profile.Troops;

            TroopLevelTO troopLevel = troopsCollection.GetTroopLevelByUpgradePathId(upgradePath.id);
            this.troop = troopsCollection.GetOwnedTroopTemplate(upgradePath);
            // The two sections below test their flags separately, so a state with both flags fills
            // both the upgrade-available and upgrading sections.
            TroopUtils.TroopState troopState = TroopUtils.GetTroopState(troopLevel);


            // If there's an upgrade, show the button to upgrade
            if (TroopUtils.HasState(troopState, TroopUtils.TroopState.StageUpgradeAvailable)) {

                TroopTemplate currentLevel = TroopUtils.GetTemplate(troopLevel);
                // The next level supplies everything shown below: its first cost entry goes to the
                // amount symbol, while the button receives the full cost list and the level.
                TroopTemplate nextLevel = TroopUtils.GetNextLevel(currentLevel);
                
                if (upgradeCostAmount) {
                    upgradeCostAmount.SetCost(nextLevel.costs.FirstOrDefault());
                }

                if (upgradeTimeLabel) {
                    // Converts the stage's seconds to a span; for example 5400 seconds becomes 1
                    // hour 30 minutes before DateUtils formats it.
                    var timeToUpgrade = TimeSpan.FromSeconds(nextLevel.troopStage.upgradeTimeSeconds);
                    upgradeTimeLabel.text = DateUtils.CreateFullTimeSpanString(timeToUpgrade);
                }

                if (upgradeButton != null) {
                    upgradeButton.SetUpgradable(nextLevel.costs, nextLevel.level);
                }

                // Set stats for the new upgrade.
                var attachment = nextLevel.attachments.FirstOrDefault();
                // Stays null unless the attachment, its faction prefab and the load all succeed;
                // null hides the 3D view further down.
                GameObject upgradeGameObject = null;
                if (attachment != null && attachment.attachment != null) {

                    if (weapon3dView) {
                        UnityAsset upgradeAsset = FactionUtils.Resolve(attachment.attachment.factionPrefab);
                        GameObject upgradeGameObjectPrefab = ResourceLoader.Instance.Load<GameObject>(upgradeAsset);
                        if (upgradeGameObjectPrefab != null) {
                            upgradeGameObject = Instantiate(upgradeGameObjectPrefab);
                        }
                    }

                    // Picks the first stat named DPS or HEAL_PER_SEC at each level, so damage
                    // dealers and healers share one bar.
                    if (weaponStatBar) {
                        // We need special easy access to these stats.
                        EntityStat currentRangeStat = EntityStatDisplayUtils.GenerateStats(currentLevel, null)
                            .FirstOrDefault(s => s.name == EntityStatNames.DPS || s.name == EntityStatNames.HEAL_PER_SEC);
                        
                        var stats = EntityStatDisplayUtils.GenerateStatsWithMinMaxLevels(nextLevel, null, null);

                        EntityStatWithMinMax nextRangeStat = stats.FirstOrDefault(s => s.current.name == EntityStatNames.DPS || s.current.name == EntityStatNames.HEAL_PER_SEC);

                        // With both stats the bar shows the change, for example current DPS 40
                        // rising to 55 out of a max of 100; without a current stat it shows only
                        // the next value against its max.
                        if (nextRangeStat != null) {
                            if (currentRangeStat != null) {
                                weaponStatBar.PopulateBarsUpgrade(currentRangeStat, nextRangeStat.current, nextRangeStat.max);
                            }
                            else {
                                weaponStatBar.Populate(nextRangeStat.current, nextRangeStat.max);
                            }
                        }
                    }
                }

                if (weapon3dView) {

                    // Hidden whenever no model was instantiated, including when there is no
                    // attachment.
                    weapon3dView.gameObject.SetActive(upgradeGameObject != null);

                    if (upgradeGameObject) {
                        weapon3dView.Setup(upgradeGameObject, 1.0f);
                    }
                }
            }

            // If it's upgrading, show the timer/upgrade info etc.
            

            if (TroopUtils.HasState(troopState, TroopUtils.TroopState.IsStageUpgrading)) {
                // Stored for UpgradeButtonClicked, which compares it against server time.
                upgradingFinishTime = TroopUtils.GetUpgradingFinishTime(troopLevel);

                if (finishUpgradeButton) {
                    finishUpgradeButton.SetUpgrading(upgradingFinishTime.Value);
                }
                if (upgradingCountdown) {
                    upgradingCountdown.SetTargetTime(upgradingFinishTime.Value);
                }
            }
            else {
                // Cleared so a finish-button click does nothing once no upgrade runs.
                upgradingFinishTime = null;
            }

            var otherUpgradingTroopId = troopsCollection.GetUpgradingTroopId();
            // A null troop makes any upgrading id count as other. Example: if "tankA" is upgrading
            // and "medic" is shown, the other-upgrading panel appears.
            var otherUpgrading = otherUpgradingTroopId != null && otherUpgradingTroopId != troop?.id;

            // Exactly one of the two panels is active after these calls.
            this.otherUpgrading.SetActiveIfExists(otherUpgrading);
            this.notOtherUpgrading.SetActiveIfExists(!otherUpgrading);

            // The idea with the enablers is that you can set visibility
            // of some item based on the state, e.g. you can set a jumping
            // arrow to be visible when upgrade is available.
            if (enablers != null) {
                foreach (var enabler in enablers) {
                    enabler.Setup(troopState);
                }
            }

            // Set a background that matches whichever troop we are showing here
            if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance) {
                // The second argument is true when no troop is owned or the owned level is below
                // 1, for example level 0.
                DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetTroop(this.troop, this.troop == null || this.troop.level < 1);
            }
        }
    }

    // This is called when the dialog becomes active, e.g. after events/dialog were on top.
    public override void MovedDialogToTop() {
        base.MovedDialogToTop();
        // Re-places the background troop on the left when the dialog returns to the top.
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance) {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetupTroopLeftPosition(true);
        }
    }

    /// <summary>
    /// Does nothing when no troop is upgrading; otherwise SetTroop also moves the selector to that
    /// troop.
    /// </summary>
    public void HandleSelectWhoeverIsUpgrading() {
        var troopsCollection = Session.Instance.Profile.Troops;
        var upgradingId = troopsCollection.GetUpgradingTroopId();
        if (upgradingId != null) {
            var upgradingTroop = Config.Shared.GetTroopById(upgradingId);
            SetTroop(upgradingTroop.troopUpgradePath);
        }
    }

    public void HandleStartUpgrade() {
        // Captured before the asynchronous requirement check, so the command uses the level shown
        // when the button was pressed; the slot index is fixed at 0.
        var currentLevel = this.troop;
        int slotIndex = 0;
        var nextTroop = TroopUtils.GetNextLevel(currentLevel);
        var requirement = Requirements.GetTroopPredicate(nextTroop, Session.Instance.Profile, true);
        // The command is enqueued and the view refreshed only when the requirement for the next
        // level succeeds.
        requirement.Act(Requirements.CreateDefaultContext(), result => {
            if (result.Success) {
                comms.StartUpgradeTroopStageCommand.CreateAndEnqueue(currentLevel, slotIndex);
                SetTroop(this.troop.troopUpgradePath);
            }
        });
    }

    public void HandleSkipUpgrade() {
        var troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(this.troop.id, true);
        // The remaining upgrade time sets the premium price, so skipping earlier costs whatever
        // GetCostForTime returns for the longer span.
        var timeRemaining = TroopUtils.GetUpgradingFinishTime(troopLevel) - ServerTime.Instance.GetCurrentTime();
        var cost = TimeCost.GetCostForTime(timeRemaining);
        // With no resources object or too little premium currency, only the message dialog is
        // shown and no command starts.
        if (Session.Instance.Profile.Resources != null
            && Session.Instance.Profile.Resources.CanAfford(ResourceType.Premium, cost)) {

                comms.PayToSkipUpgradeTroopStageCommand.StartSequence(troopLevel);
                SetTroop(this.troop.troopUpgradePath);
        } else {
            BasicDialog.Show(Lang.Tran("not-enough-premium-to-skip-armoury", "Not enough cyber coins"));
        }
    }

    public void HandleFinishUpgrade() {
        var troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(this.troop.id, true);
        // Finishes using the current server time as a long value, then refreshes the view.
        comms.FinishUpgradeTroopStageCommand.StartSequence(troopLevel, ServerTime.Instance.GetCurrentTimeLong());
        SetTroop(this.troop.troopUpgradePath);
    }

    public void HandleGoToTeam() {
        // The dialog closes before the scene changes to the team screen.
        Close();
        Session.Instance.Scenes.GoToTeamScreen();
    }

    public void TroopViewTapped() {
    }

    void UpgradeButtonClicked() {
        // Positive time left means skip, which charges premium; zero or negative means finish.
        // Example: finish at 12:00:30 and now 12:00:00 gives 30 seconds left, so the skip path
        // runs.
        if (upgradingFinishTime != null) {
            var currentTime = ServerTime.Instance.GetCurrentTime();
            var timeRemaining = upgradingFinishTime.Value.Subtract(currentTime);
            if (timeRemaining > TimeSpan.Zero) {
                HandleSkipUpgrade();
            }
            else {
                HandleFinishUpgrade();
            }
        }
    }
}
