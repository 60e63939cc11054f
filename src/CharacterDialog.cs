/*
 * Runs the main troop screen: a selector picks an upgrade path, and the dialog fills portraits,
 * levels, the XP bar, upgrade cost, stats, power, a chest prompt and the shared 3D background
 * scene from the player's profile. Profile troop events only raise flags, and Update acts on them
 * on the next frame. SetTechniqueContainerActive switches the technique, troop and bio tabs, and
 * the chosen tab's button is disabled. Show passes in an optional first troop and a parent grid,
 * which Start and OnDestroy then use. Awake subscribes the event handlers and OnDestroy removes
 * them.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.comms;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterDialog : BaseDialog
{
    [SerializeField]
    private CharacterSelectorSymbol characterSelector;
    /// <summary>
    /// Not serialized; Start fetches it from the Dialog object.
    /// </summary>
    PortraitPanelSymbol dialogPortrait;
    [SerializeField]
    PortraitPanelSymbol mainPortrait = null;
    [SerializeField]
    ResourceAmountSymbol upgradeCost = null;
    [SerializeField]
    UILabel currentLevelNumber = null;
    [SerializeField]
    UILabel nextLevelNumber = null;
    [SerializeField]
    UILabel xpOfRequiredLabel = null;
    [SerializeField]
    BarSymbol xpProgressBar = null;
    [SerializeField]
    private GameObject backgroundScenePrefab = null;
    [SerializeField]
    private TroopStatusEnabler[] enablers = null;
    [SerializeField]
    private UIGrid statsGrid = null;
    [SerializeField]
    private TroopSwitchableStatPair statPrefab = null;
    [SerializeField]
    private PortraitPanelSymbol chestPromptPortrait = null;
    
    [SerializeField]
    private GameObject techniqueContainer = null;
    [SerializeField]
    private GameObject troopContainer = null;
    [SerializeField]
    private GameObject bioContainer = null;
    [SerializeField]
    private GameObject roosterContainer = null;
    [SerializeField]
    private TechniqueInfoBox techniqueInfo;
    [SerializeField]
    private BioInfoBox bioInfo;
    [SerializeField]
    private GameObject mainContainer = null;

    [SerializeField]
    private ButtonSymbol techniqueButton = null;
    [SerializeField]
    private ButtonSymbol troopButton = null;
    [SerializeField]
    private ButtonSymbol bioButton = null;

    [SerializeField]
    private UILabel powerLevel;

    /// <summary>
    /// Set by TroopUpgradeEvent and cleared by Update, which then refreshes the status once.
    /// </summary>
    private bool troopStatusInvalidated;
    /// <summary>
    /// Set by TechniqueUpgradeEvent and cleared by Update, which then plays the victory animation.
    /// </summary>
    private bool troopVictoryTrigger;
    /// <summary>
    /// Set by Show. Start uses it once as the first selection and then sets it to null.
    /// </summary>
    private TroopTemplate firstTroop;
    /// <summary>
    /// When this is set, OnDestroy shows this grid again and leaves the background scene in place.
    /// </summary>
    private TroopSelectorGrid parentTroopGrid;
    /// <summary>
    /// When true, OnDisable skips BlurOut. OnEnable resets it to false.
    /// </summary>
    private bool skipBlur;

    /// <summary>
    /// Pool of stat rows that ContentFill reuses across refreshes.
    /// </summary>
    private List<TroopSwitchableStatPair> statsList = new List<TroopSwitchableStatPair>();

    public override bool IsBlocking { get { return false; } }

    /// <summary>
    /// Preloads the team screen background asset by its config id and reports progress through
    /// onProgress.
    /// </summary>
    public static Coroutine Preload(Action<float, float, string> onProgress)
    {
        return ResourceLoader.Instance.PreloadBySingleAssetId(
            (config) => config.uiConfig.teamScreenBackground_id, onProgress);
    }

    /// <summary>
    /// Returns null when the loaded prefab has no CharacterDialog component. In that case the two
    /// arguments are dropped.
    /// </summary>
    public static CharacterDialog Show(TroopTemplate firstTemplate = null, TroopSelectorGrid selectorGrid = null)
    {
        var asset = Config.Shared.uiConfig.spaceshipDialog ?? Config.SharedBaked.uiConfig.spaceshipDialog;
        GameObject popup = (GameObject)ResourceLoader.Instance.Load(asset);
        GameObject result = RootUI.AddDialogPrefab(popup);
        var dialog = result.GetComponent<CharacterDialog>();
        if (dialog != null)
        {
            // These are set after the prefab is added, so Start can read them but Awake cannot.
            dialog.firstTroop = firstTemplate;
            dialog.parentTroopGrid = selectorGrid;
        }
        return dialog;
    }

    void Awake()
    {
        ShowMainContainer();

        if (characterSelector)
        {
            characterSelector.TroopTapped += SetTroop;
        }

        if (Session.HasProfile)
        {
            UserProfile profile = Session.Instance.Profile;
            profile.Troops.UpgradeStarted += TroopUpgradeEvent;
            profile.Troops.UpgradeFinished += TroopUpgradeEvent;
            profile.Troops.OnTechniqueLevelUpgraded += TechniqueUpgradeEvent;
        }

        // The dialog starts on the technique tab. SetTroop may switch away from it when the troop
        // has no technique.
        SetTechniqueContainerActive(techniqueButton);
    }

    void TroopUpgradeEvent(int slotIndex, TroopLevelTO troopLevel)
    {
        // Uses the template of the current level, or the target level when there is no current
        // one.
        TroopTemplate   template = TroopUtils.GetTemplate(troopLevel) ?? TroopUtils.GetTargetTemplate(troopLevel);
        // Only upgrades to the selected path mark the status as stale. The refresh itself waits
        // for Update.
        if (template.troopUpgradePath == characterSelector.UpgradePath)
        {
            troopStatusInvalidated = true;
        }
    }

    void TechniqueUpgradeEvent(int slotIndex, TroopLevelTO troopLevel)
    {
        // A technique upgrade on any troop triggers the victory animation, not only one on the
        // selected troop.
        troopVictoryTrigger = true;
    }

    protected override void Start()
    {
        base.Start();

        // The background scene must exist before SetTroop, because UpdateTroopStatus only updates
        // the 3D view when Instance is set.
        DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Ensure(Config.Shared.uiConfig.teamScreenBackground, true);

        dialogPortrait = Dialog.GetComponent<PortraitPanelSymbol>();
		if (firstTroop != null)
		{
			// An explicit first troop takes precedence over the selector's first path.
			SetTroop(firstTroop.troopUpgradePath);
            firstTroop = null;
        }
		else if (characterSelector != null
				 && characterSelector.UpgradePaths != null
				 && characterSelector.UpgradePaths.Count > 0)
		{
			SetTroop(characterSelector.UpgradePaths.First());
		}
    }

    public override void MovedDialogToTop()
    {
        // When the dialog returns to the top, it moves the scene back to the left position and
        // reapplies the current troop through ShowMainContainer.
        base.MovedDialogToTop();

        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetupTroopLeftPosition(true);
        }

        ShowMainContainer();
    }

    /// <summary>
    /// Order matters: the selector is updated first, because UpdateTroopStatus and the info boxes
    /// read characterSelector.UpgradePath and not the argument.
    /// </summary>
    void SetTroop(TroopUpgradePath upgradePath)
    {
        if (upgradePath != null)
        {
            Analytics.TrackEvent("app.view", "ig_item", upgradePath.id);
        }

        characterSelector.SetSelectedUpgradePath(upgradePath);

        UpdateTroopStatus();

        if (upgradePath != null)
        {
            if (techniqueInfo != null)
            {
                techniqueInfo.SetTroop(characterSelector.UpgradePath,
                    Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(characterSelector.UpgradePath.id), this);
            }
            if (bioInfo != null)
            {
                bioInfo.SetTroop(characterSelector.UpgradePath);
            }

            // The current tab is found as the one whose button is disabled, checking troop, then
            // bio, then technique. Reapplying that tab refreshes its container for the new troop.
            // If no button is disabled, null is passed and all three tab containers are hidden.
            ButtonSymbol visibleButton = null;
            if (troopButton != null && !troopButton.Enabled)
            {
                visibleButton = troopButton;
            }
            else if (bioButton != null && !bioButton.Enabled)
            {
                visibleButton = bioButton;
            }
            else if (techniqueButton != null && !techniqueButton.Enabled)
            {
                visibleButton = techniqueButton;
            }
            SetTechniqueContainerActive(visibleButton);
        }
        

        bool troopCanHaveTechnique = false;
        if (upgradePath != null)
        {
            // A troop counts as having a technique when its level 1 template has one.
            TroopTemplate firstLevel = TroopUtils.GetTroopLevel(upgradePath, 1);
            if (firstLevel != null && EntityConfigUtils.GetTechnique(firstLevel) != null)
            {
                troopCanHaveTechnique = true;
            }
        }

        if (techniqueButton != null)
        {
            if (troopCanHaveTechnique == false)
            {
                // If tech is no longer enabled, then make sure we switch the troop view before disabling the button
                if (techniqueButton.Enabled == false)
                {
                    // A disabled technique button means the technique tab is the one showing.
                    SetTechniqueContainerActive(troopButton);
                }
            }

            techniqueButton.gameObject.SetActive(troopCanHaveTechnique);
        }

        if (Session.HasProfile && Session.Instance.Profile.RoosterData != null && upgradePath != null)
        {
            // Marks the troop as viewed only when a profile with rooster data exists.
            Session.Instance.Profile.RoosterData.SetTroopViewed(upgradePath.id, true);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Several events in one frame fold into a single refresh.
        if (troopStatusInvalidated)
        {
            troopStatusInvalidated = false;
            UpdateTroopStatus();
        }

        if (troopVictoryTrigger)
        {
            troopVictoryTrigger = false;
            PlayVictoryAnim();
        }
    }

    /// <summary>
    /// Reads characterSelector.UpgradePath, so that path must be set before this runs.
    /// </summary>
    void UpdateTroopStatus()
    {
        UserProfile profile = Session.Instance.Profile;

        TroopTemplate   displayTemplate = profile.Troops.GetOwnedTroopTemplate(characterSelector.UpgradePath) ?? TroopUtils.GetTroopLevel(characterSelector.UpgradePath, 1);
        TroopLevelTO    troopLevel = profile.Troops.GetTroopLevelByUpgradePathId(characterSelector.UpgradePath.id);
        TroopUtils.TroopState  troopState = TroopUtils.GetTroopState(troopLevel);
        bool            isUnlocked = TroopUtils.HasState(troopState, TroopUtils.TroopState.Unlocked);

        // 3D
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            // The 3D troop gets true, the locked look, whenever the state lacks the Unlocked flag.
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetTroop(displayTemplate, !isUnlocked);
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.SetupTroopLeftPosition(false);
        }

        // Status enable/disable
        if (enablers != null)
        {
            foreach (var e in enablers)
            {
                if (e != null)
                {
                    e.Setup(troopState, true);
                }
            }
        }

        if (dialogPortrait)
        {
            dialogPortrait.SetTemplate(displayTemplate, false);
        }

        if (mainPortrait)
        {
            mainPortrait.SetTemplate(displayTemplate, false);
        }

        bool showUpgradeStuff = TroopUtils.HasState(troopState, TroopUtils.TroopState.Upgradeable);
        TroopTemplate   nextLevel = TroopUtils.GetNextLevel(displayTemplate);
        // The cost is shown only when the state has the Upgradeable flag, and it is the first
        // entry of the next level's costs.
        if (showUpgradeStuff && upgradeCost)
        {
            upgradeCost.SetCost(nextLevel.costs.First(), false);
        }
        
        if (xpProgressBar)
        {
            int     currentXp = TroopUtils.GetEffectiveXp(troopLevel);
            // With no next level the denominator equals the current XP. For example, 1200 XP shows
            // as 1200 of 1200 and a full bar. With a next level needing 1500, the same XP shows as
            // 1200 of 1500.
            int     nextLevelXp = (nextLevel == null) ? currentXp : nextLevel.xpRequired;

            if (xpOfRequiredLabel != null)
            {
                xpOfRequiredLabel.text = Lang.Tran("number-of-number", new Dictionary<string, string>()
                {
                    { "Numerator", StringUtils.AddCommasToNumber(currentXp) },
                    { "Denominator", StringUtils.AddCommasToNumber(nextLevelXp) },
                });
            }

            // The cap is set before the value so the value is measured against the new maximum.
            xpProgressBar.SetCap(nextLevelXp);
            xpProgressBar.SetValue(currentXp, nextLevelXp);
        }

        if (displayTemplate != null)
        {
            PopulateUtil.Populate(currentLevelNumber, Lang.Tran("level-n-short", "Level", displayTemplate.level.ToString(), "Lv [Level]"));

            // At the last level, the next-level label repeats the current level.
            string  nextLevelString = (nextLevel == null) ? displayTemplate.level.ToString() : nextLevel.level.ToString();
            PopulateUtil.Populate(nextLevelNumber, Lang.Tran("level-n-short", "Level", nextLevelString, "Lv [Level]"));


            int techLevel = profile.Troops.GetTechniqueLevelForTemplate(displayTemplate);
            // Power depends on the template and on the technique level the player owns for it.
            PopulateUtil.Populate(powerLevel, Lang.Tran("power-n", "Power", TroopUtils.GetTroopPower(displayTemplate, techLevel).ToString(), "Power [Power]"));
        }

        if (statsGrid)
        {
            // Builds the default stats for the template, then ContentFill fits the pooled rows to
            // the list and sets up each row. Reposition then lays out the grid again.
            var stats = EntityStatDisplayUtils.GenerateStatsWithMinMaxLevels(displayTemplate, EntityStatNames.GetDefaultStats(displayTemplate), null);

            ContentFiller.ContentFill(
                statsGrid.gameObject, statPrefab, statsList, stats,
                (ui, stat) =>
            {
                ui.Setup(stat);
            });

            statsGrid.Reposition();
        }

        if (chestPromptPortrait)
        {
            // The chest prompt is shown only when the path has a suggested unlock chest.
            ClientChestTemplate     itemChest = displayTemplate.troopUpgradePath.troopUnlockSuggestedChest;
            bool                    showChestPrompt = itemChest != null;
            chestPromptPortrait.gameObject.SetActive(showChestPrompt);
            if (showChestPrompt)
            {
                chestPromptPortrait.SetTemplate(itemChest);
            }
        }
    }

    public void HandleStageUpgrade()
    {
        // Does nothing unless the player is at their home land and has a profile.
        if (!Session.Instance.Scenes.AtHomeLand(true)) return;

        UserProfile profile = Session.Instance.Profile;
        if (profile == null) return;

        TileEntity workshop = profile.EntitiesOwner.Workshop;
        if (workshop != null)
        {
            RootUI.Instance.CloseAllDialogs();
            // Closes all dialogs, highlights the workshop with LifeLeft set to 3 and pans the
            // camera to the workshop's center. Without a workshop, a message is shown instead.
            ActionHighlightOverlay overlay = ActionHighlightOverlay.CreateForWorld(workshop, Vector3.zero);
            overlay.LifeLeft = 3;
            WorldView.Current.Camera.PanToPosition(workshop.CenterPosition.x, workshop.CenterPosition.y);
        }
        else
        {
            BasicDialog.Show(Lang.Tran("workshop-needed"), null);
        }
    }

    TroopLevelTO GetOwnedTroop()
    {
        return Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(characterSelector.UpgradePath.id);
    }

    public void HandleUpgrade()
    {
        if (characterSelector.UpgradePath == null)
            return;

        var troop = GetOwnedTroop();
        var template = TroopUtils.GetTemplate(troop);
        var nextLevel = TroopUtils.GetNextLevel(template);
        // Builds the requirement predicate for the next level against the profile. The upgrade
        // only goes ahead if Eval passes and Act then reports success.
        var predicate = Requirements.GetTroopPredicate(nextLevel, Session.Instance.Profile, true);
        var result = Requirements.Eval(predicate);

        if (result.Passed)
        {
            result.Act((RequirementActionResult actionResult) =>
            {
                if (actionResult.Success)
                {
                    // Enqueues an instant upgrade command for the owned troop, then selects the
                    // next level's path.
                    UpgradeTroopInstantCommand.CreateAndEnqueue(troop);
                    if (characterSelector != null && nextLevel != null)
                    {
                        characterSelector.SetSelectedUpgradePath(nextLevel.troopUpgradePath);
                    }
                }
            });
        }   
    }


    public void HandleGetXP()
    {
         // Shows a prompt with two buttons: Close does nothing, and the other goes to the world
         // map.
         string message = Lang.Tran("getxp-prompt", "Get XP by taking them into battle!");

         var actions = new Dictionary<string, Action>();
         actions.Add(Lang.Tran("button-close", "Close"), delegate() { });
         actions.Add(Lang.Tran("button-battlenow", "BATTLE NOW!"), delegate()
         {
             Session.Instance.Scenes.GoToWorldMap();
         });
    
         BasicDialog.Show(message, actions);
    }

    public void TroopViewTapped()
    {
        if (characterSelector != null && characterSelector.UpgradePath != null && Session.HasProfile && Session.Instance.Profile.Troops != null)
        {
            var template = Session.Instance.Profile.Troops.GetTemplateByUpgradePath(characterSelector.UpgradePath);
            // The detail dialog opens only for a template the player has at level 1 or higher.
            if (template != null && template.level >= 1)
            {
                skipBlur = true; // don't blur char view, because calling its render to texture is slow
                CharacterDetailDialog.Show(characterSelector.UpgradePath);
            }
        }
    }

    public void HandleTryBuyChest()
    {
        ClientChestTemplate     chest = characterSelector.UpgradePath.troopUnlockSuggestedChest;
        if (chest != null)
        {
            // Opens the first shop category that has any item with a chest. The suggested chest is
            // only checked for being non-null.
            var shopCategory = Config.Shared.shopCategories.FirstOrDefault(c => ArrayUtils.Exists(c.items, a => a.chest != null));
            if (shopCategory != null)
            {
                ShopDialog.ShowCategory(shopCategory);
            }
        }
        else
        {
            Logger.Error(-1, "No chest");
        }
    }

    void OnEnable()
    {
        // Each enable clears skipBlur, so a skip applies only to the next disable.
        skipBlur = false;
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance != null)
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.BlurIn();
        }
    }

    void OnDisable()
    {
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance != null && skipBlur == false)
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.BlurOut();
        }
    }

    void OnDestroy()
    {
        if (characterSelector)
        {
            characterSelector.TroopTapped -= SetTroop;
        }

        if (Session.HasProfile)
        {
            UserProfile profile = Session.Instance.Profile;
            profile.Troops.UpgradeStarted -= TroopUpgradeEvent;
            profile.Troops.UpgradeFinished -= TroopUpgradeEvent;
            profile.Troops.OnTechniqueLevelUpgraded -= TechniqueUpgradeEvent;
        }

        // If the dialog was opened from a grid, that grid is shown again and the background scene
        // is kept. Otherwise the scene instance is destroyed.
        if(parentTroopGrid != null)
            parentTroopGrid.gameObject.SetActive(true);
        else if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.DestroyInstance();
        }
    }
    
    public override void CloseFromBackground()
    {
        // Don't allow closing this from background click
    }

    public void TechniqueTabClicked()
    {
        SetTechniqueContainerActive(techniqueButton);
    }
    
    public void TroopTabClicked()
    {
        SetTechniqueContainerActive(troopButton);
    }

    
    public void BioTabClicked()
    {
        SetTechniqueContainerActive(bioButton);
    }

    /// <summary>
    /// The rooster container is shown whenever the chosen tab is not the technique tab. Each tab's
    /// container is active only when its button is the chosen one.
    /// </summary>
    private void SetTechniqueContainerActive(ButtonSymbol buttonVisible)
    {
        GameObjectUtils.SetActiveIfExists(roosterContainer, techniqueButton != buttonVisible);

        SetTabState(techniqueContainer, techniqueButton, techniqueButton == buttonVisible);
        SetTabState(troopContainer, troopButton, troopButton == buttonVisible);
        SetTabState(bioContainer, bioButton, bioButton == buttonVisible);
    }

    /// <summary>
    /// The active tab's button is disabled and set to the Disabled state, and every other button is
    /// enabled and set to Normal. SetTroop relies on this to find the current tab.
    /// </summary>
    private void SetTabState(GameObject container, ButtonSymbol button, bool state)
    {
        if(container)
            container.SetActive(state);

        if (button)
        {
            if (state == false)
            {
                button.Enable();
                button.SetState(ButtonSymbol.ButtonState.Normal);
            }
            else
            {
                button.Disable();
                button.SetState(ButtonSymbol.ButtonState.Disabled);
            }
        }
    }
    
    public void ShowMainContainer()
    {
        if(mainContainer != null)
            mainContainer.SetActive(true);

        // Reapplies the current troop only when the selector already has a path.
        if (characterSelector != null && characterSelector.UpgradePath != null)
            SetTroop(characterSelector.UpgradePath);
    }

    void PlayVictoryAnim()
    {
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            Troop3DContainer    troop = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.TroopContainer;
            if (troop != null)
            {
                // Plays the animation only when both the scene and its troop container exist.
                troop.PlayVictory();
            }
        }
    }
}
