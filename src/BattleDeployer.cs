/*
 * Runs the in-battle deploy bar. It fills the troop, technique and boost buttons from the
 * attacker's shuttles and boosts, keeps track of which button is selected, and turns short taps on
 * the battlefield into deployments or technique casts. Start subscribes to the director's stage,
 * deployable-class and castle-destroyed events and builds the bars. Each Update then rebuilds any
 * bar flagged invalid, refreshes the deploy tip, polls ability readiness and handles the tap.
 * Technique selection changes pass through UpdateSelectedTroopTechnique, which keeps the overlays
 * and the director in step, and deploy radius effects are ended through RemoveDeployVFX as either
 * deployed or cancelled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class BattleDeployer : WorldDependent
{
    public BattleManaBar ManaBar;
    public List<DeployTroopButton> DeployTroopButtons;
    public List<DeployTechniqueButton> DeployTechniqueButtons;
    public TechniqueInfoTip TechniqueInfoTip;
    /// <summary>
    /// Uses the same tip type as TechniqueInfoTip, but SetSelectedTroop fills it with SetTroop, so
    /// it shows the selected troop rather than its technique.
    /// </summary>
    public TechniqueInfoTip TroopInfoTip;
    public GameObject SelectBoostContainer;
    public GameObject DeployBoostContainer;
    public DeployBoostButton DeployBoostButton;
    public GameObject DeployTip;
    public GameObject TargetTip;
    public BooleanSwitcher BattleInProgressSwitcher;

    /// <summary>
    /// Starts true so the first Update rebuilds the mana bar.
    /// </summary>
    private bool spellBarInvalidated = true;
    /// <summary>
    /// Starts true so the first Update rebuilds the troop buttons; ChangeTroopsClicked sets it
    /// again to ask for a rebuild on the next frame.
    /// </summary>
    private bool troopBarInvalidated = true;
    /// <summary>
    /// While this is non-null, IsoCameraDraggable refuses camera drags and Update leaves the deploy
    /// tip alone.
    /// </summary>
    private BattleDeployButton DraggingDeployButton;

    BattleDirector director;
    /// <summary>
    /// Set by the first deploy attempt that gets past the prompt check; after that the deploy tip
    /// is no longer shown.
    /// </summary>
    bool hasDeployedSomething = false;
    /// <summary>
    /// Index into GetAvailableBoosts(). NextBoost and PrevBoost can push it past either end, and
    /// RefreshBoostButton wraps it back.
    /// </summary>
    int selectedBoostIndex = 0;

    public GameObject ChangeTroopButton;

    public TechniqueTapController techniqueTapController;

    [SerializeField] private GameObject DeployModeOverlay;
    [SerializeField] private GameObject TargetModeOverlay;

    /// <summary>
    /// After an effect ends, its entry is set to null rather than removed, so ContainsKey alone
    /// does not mean a live effect exists.
    /// </summary>
    private Dictionary<BattleDeployButton, DeployRadiusView> deployVFX = new Dictionary<BattleDeployButton, DeployRadiusView>();
    /// <summary>
    /// The overlay mode last applied; UpdateSelectedTroopTechnique compares against it so the
    /// overlays toggle only when the mode changes.
    /// </summary>
    private bool targetModeEnabled;


    void Start()
    {
        director = World.FindComponent<BattleDirector>();
        director.StageChanged += HandleStageChanged;
        director.OnDeployableClassIdsSet += OnClassIdsSet;
        director.OnCastleDestroyed += CastleDestroyed;
        hasDeployedSomething = false;

        if (WorldView.Current)
        {
            // Camera panning is gated on IsoCameraDraggable, so dragging a deploy button or
            // touching UI stops the camera from moving.
            WorldView.Current.Camera.IsDraggableHandle = IsoCameraDraggable;
        }

        // Applies the director's current stage at once, so the switcher and the boost click
        // handler match it before any StageChanged event arrives.
        HandleStageChanged(director.Stage);
        BuildTroopButtons();
        BuildBoostButton();

        if (ManaBar)
        {
            ManaBar.Populate(World);
        }
        if (ChangeTroopButton != null)
        {
            // The change-troops button shows in the editor, or when the debug feature flag is on.
            if (Application.isEditor || GameFeatures.Instance.Debug_ChangeTroopsInBattle)
            {
                ChangeTroopButton.SetActive(true);
            }
            else
            {
                ChangeTroopButton.SetActive(false);
            }
        }


        // Starts in deploy mode, which matches targetModeEnabled being false.
        GameObjectUtils.SetActiveIfExists(TargetModeOverlay, false);
        GameObjectUtils.SetActiveIfExists(DeployModeOverlay, true);
    }


    void CastleDestroyed()
    {
        // Passing null leaves target mode and tells the director that no spell is being dragged.
        UpdateSelectedTroopTechnique(null);
        WorldView.Current.RemoveAllTickRateMultipliers();
    }

    void Update()
    {
        if (spellBarInvalidated)
        {
            BuildSpellBar();
        }
        if (troopBarInvalidated)
        {
            BuildTroopButtons();
        }

        // The tip is managed only until the first deploy and never while a button is dragged; it
        // shows when no prompt is active and the user is attacking.
        if (!hasDeployedSomething && Session.Exists && Session.Instance.Prompts != null && DraggingDeployButton == null)
        {
            bool shouldShowTip = Session.Instance.Prompts.GetCurrent() == null && !UserIsDefending();
            GameObjectUtils.SetActiveIfExists(DeployTip, shouldShowTip);
        }

        if (DeployBoostContainer != null &&
            DeployBoostContainer.activeSelf &&
            !World.AttackerState.CanSpendBoost())
        {
            DeployBoostContainer.SetActive(false);
        }

        CheckAbilities();
        UpdateTapHandler();
        // Feeds the two-second sound throttle in CheckAbilities; DeployFromButton resets it after
        // each troop deploy.
        timeSinceAbilitiesVoice += Time.deltaTime;
    }

    bool UserIsDefending()
    {
        // If any link in the setup, campaign node or level chain is missing, the user counts as
        // attacking.
        if (World != null && World.Setup != null)
        {
            CampaignNode campaignNode = World.Setup.GetCampaignNode();
            if (campaignNode != null && campaignNode.campaignLevel != null && campaignNode.campaignLevel.userIsDefender)
            {
                return true;
            }
        }
        return false;
    }

    private void UpdateTapHandler()
    {
        // A press that starts over UI is not tracked, so its release triggers nothing.
        if (Input.GetMouseButtonDown(0) && !SARootUI.IsTouchHittingUI(false))
        {
            pressing = true;
            mouseDownTime += Time.time;
            mouseDownPosition = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (pressing)
            {
                Vector3 pressMovement = Input.mousePosition - mouseDownPosition;
                float dist = pressMovement.magnitude;
                // Counts as a tap only if the pointer moved less than Deploy_ThresholdDist pixels
                // and was held less than Deploy_ThresholdTime. For example, with 20 and 0.3, a
                // release 12 px away after 0.2 s counts, while one 25 px away does not.
                if (dist < GameFeatures.Instance.Deploy_ThresholdDist && Time.time - mouseDownTime < GameFeatures.Instance.Deploy_ThresholdTime)
                {
                    // The steps below run in priority order: pick a troop near the tap, cast the
                    // selected troop's technique, deploy the selected troop, then deploy the
                    // boost. Each later step runs only if no earlier step used the tap.
                    bool wasDeployTap = false;
                    bool selectedAbilityTroop = false;

                    //See if any troop button is close to the tap position
                    if (!wasDeployTap && GameFeatures.Instance.TechniqueTap_Enabled && TryToSelectTroopAtMousePoint())
                    {
                        selectedAbilityTroop = wasDeployTap = true;
                    }

                    // Cast path: the tap lands on a valid target for the selected troop, so look
                    // for the technique button whose troop template id matches that troop.
                    if (!wasDeployTap && techniqueTapController != null && techniqueTapController.GetSelectedTroop() != null
                        && techniqueTapController.IsValidTargetAtMousePoint(World))
                    {
                        //See if any troop technique button was pressed to cast selected technique to target
                        foreach (DeployTechniqueButton deployButton in DeployTechniqueButtons)
                        {
                            if (techniqueTapController.GetSelectedTroop() != null
                                && deployButton.TroopTemplate != null
                                && techniqueTapController.GetSelectedTroop().TemplateAsTroop != null
                                && deployButton.TroopTemplate.id == techniqueTapController.GetSelectedTroop().TemplateAsTroop.id)
                            {
                                // Marked even if the cast then fails, so a failed cast keeps the
                                // current troop selected.
                                selectedAbilityTroop = true;

                                if (DeployFromButton(deployButton, false))
                                {
                                    wasDeployTap = true;
                                    SetSelectedTroop(null);
                                }
                            }
                        }
                    }

                    // A tap that neither picked a troop nor matched a cast clears the technique
                    // selection.
                    if (!selectedAbilityTroop && techniqueTapController != null && techniqueTapController.GetSelectedTroop() != null)
                    {
                        SetSelectedTroop(null);
                    }

                    //See if any troop button was pressed to deploy that troop at the tap position
                    if (!wasDeployTap)
                    {
                        foreach (DeployTroopButton deployButton in DeployTroopButtons)
                        {
                            if (deployButton.Selected && !deployButton.HaveSpent)
                            {
                                if (DeployFromButton(deployButton, false))
                                {
                                    // Technique buttons with the same template as the deployed
                                    // troop are repositioned.
                                    foreach (DeployTechniqueButton techButton in DeployTechniqueButtons)
                                    {
                                        if (deployButton.TroopTemplate == techButton.TroopTemplate)
                                        {
                                            techButton.Reposition();
                                        }
                                    }
                                    wasDeployTap = true;
                                    break;
                                }
                            }
                        }
                    }
                    // see if boost button was tapped
                    if (!wasDeployTap && DeployBoostButton != null)
                    {
                        if (DeployBoostButton.Selected && DeployFromButton(DeployBoostButton, false))
                        {
                            // After a boost deploy, selection goes back to the troop buttons,
                            // starting from the first one.
                            SelectNextTroopButton(null);
                        }
                    }
                }
            }
            // Press state is reset on every release, whether or not the press was tracked.
            mouseDownTime = 0;
            pressing = false;
        }
    }

    /// <summary>
    /// Selects only the technique buttons whose template equals troopTemplate, so null deselects
    /// them all. It returns a troop entity found once a button is selected, and passes that entity
    /// on to UpdateSelectedTroopTechnique.
    /// </summary>
    private TileEntity SelectTechniqueButton(TroopTemplate troopTemplate)
    {
        TileEntity selectedTroopEntity = null;
        bool foundSelectedTroop = false;

        if (DeployTechniqueButtons != null)
        {
            foreach (DeployTechniqueButton deployButton in DeployTechniqueButtons)
            {
                deployButton.SetSelection(troopTemplate == deployButton.TroopTemplate);
                // Stays true once any button is selected; from then on, the first non-null
                // TroopEntity seen is kept.
                foundSelectedTroop = foundSelectedTroop || deployButton.Selected;
                if (foundSelectedTroop && selectedTroopEntity == null)
                {
                    selectedTroopEntity = deployButton.TroopEntity;
                }
            }
        }

        UpdateSelectedTroopTechnique(selectedTroopEntity);

        return selectedTroopEntity;

    }

    private bool pressing = false;
    private Vector3 mouseDownPosition;
    private float mouseDownTime;


    /// <summary>
    /// Sends the pick through SelectTechniqueButton, so the controller gets the entity of the
    /// matching technique button. That entity is null when no button matches. Nothing happens here
    /// without a tap controller.
    /// </summary>
    void SetSelectedTroop(TileEntity troop)
    {
        if (techniqueTapController != null)
        {
            TroopTemplate troopTemplate = troop == null ? null : troop.TemplateAsTroop;
            TileEntity selectedTroop = SelectTechniqueButton(troopTemplate);
            techniqueTapController.SetSelectedTroop(selectedTroop);
            
            // Both tips are shown and filled for a selected troop, and hidden when the selection
            // is null.
            if (TroopInfoTip != null)
            {
                if (selectedTroop == null)
                {
                    TroopInfoTip.gameObject.SetActive(false);
                }
                else
                {
                    TroopInfoTip.gameObject.SetActive(true);
                    TroopInfoTip.SetTroop(selectedTroop.TemplateAsTroop, true);
                }
            }

            if (TechniqueInfoTip != null)
            {
                if (selectedTroop == null)
                {
                    TechniqueInfoTip.gameObject.SetActive(false);
                }
                else
                {
                    TechniqueInfoTip.gameObject.SetActive(true);
                    TechniqueInfoTip.SetTroopTechnique(selectedTroop);
                }
            }
        }
    }

    void HandleStageChanged(BattleDirectorStage stage)
    {
        if (BattleInProgressSwitcher)
        {
            BattleInProgressSwitcher.SetSwitch(stage != BattleDirectorStage.NotStarted);
        }

        // Before the battle starts, clicking the boost button opens the boost selector; once the
        // stage is Started, the same click selects the boost for deployment instead.
        if (stage == BattleDirectorStage.NotStarted && DeployBoostButton != null)
        {
            DeployBoostButton.OnClick = ChangeBoost;
        }

        if (stage == BattleDirectorStage.Started)
        {
            if (SelectBoostContainer != null)
            {
                SelectBoostContainer.SetActive(false);
            }
            if (DeployBoostButton != null)
            {
                DeployBoostButton.OnClick = OnDeployButtonClick;
            }

            // Saves the current battle setup to the profile at the moment the battle starts.
            Session.Instance.Profile.Troops.SaveBattleSetup(World.Setup.PopulateToTO(), false);

            if (ManaBar)
            {
                ManaBar.WinFromCastleDestroy = director.WinFromCastleDestroy;
            }
        }
    }

    bool IsoCameraDraggable()
    {
        return (DraggingDeployButton == null) && !RootUI.IsTouchBlockedByUI(false);
    }

    /// <summary>
    /// Technique and boost buttons are always selectable. A troop button needs a template and must
    /// not be spent. After that, a null or empty DeployableClassIds allows any class; otherwise the
    /// troop's class id must be in it. For example, with ids {2}, a class-3 troop is refused.
    /// </summary>
    bool CanSelectButton(BattleDeployButton btn)
    {
        //Only need to restrict troops, not techniques.
        if (!(btn is DeployTroopButton))
            return true;
        
        if (btn.TroopTemplate != null && !btn.HaveSpent)
        {
            if (director.DeployableClassIds == null || director.DeployableClassIds.Count == 0)
            {
                return true;
            }

            TroopTemplate temp = btn.TroopTemplate;
            TroopClass troopClass = TroopUtils.GetTroopClass(temp);
            if (director.DeployableClassIds.Contains(troopClass.id))
            {
                return true;
            }
        }

        return false;
    }

    void BuildTroopButtons()
    {
        // Cleared first, so each invalidation causes one rebuild.
        troopBarInvalidated = false;

        var shuttles = World.AttackerState.Shuttles;

        //Combine the variables for the 2 buttons to have some control over their order
        var troopsTemplateAndLevelsAndPostWave = new List<KeyValuePair<KeyValuePair<TroopTemplate, int>,bool>>();

        foreach (TroopShuttle shuttle in shuttles)
        {
            foreach (KeyValuePair<TroopTemplate, int> troopTemplateAndLevel in shuttle.GetTroopsAndLevels())
            {
                // The flag is true for troops from any shuttle after index 0, and is passed to the
                // button as its post-wave value.
                KeyValuePair<KeyValuePair<TroopTemplate, int>,bool> troopTemplateAndLevelAndPostWave = new KeyValuePair<KeyValuePair<TroopTemplate, int>,bool>(troopTemplateAndLevel, shuttle.GetIndex() > 0);
                troopsTemplateAndLevelsAndPostWave.Add(troopTemplateAndLevelAndPostWave);
            }
        }


        bool wantToSelectFirst = true;
        // Button i shows troop i in shuttle order; for example, shuttles holding 3 and 2 troops
        // fill buttons 0 to 4 and hide the rest. The first selectable button is selected and every
        // other button is deselected.
        for (int i = 0; i < DeployTroopButtons.Count; i++)
        {
            DeployTroopButton button = DeployTroopButtons[i];

            if (i < troopsTemplateAndLevelsAndPostWave.Count)
            {
                button.gameObject.SetActive(true);
                button.SetTroop(troopsTemplateAndLevelsAndPostWave[i].Key.Key, i, troopsTemplateAndLevelsAndPostWave[i].Value, troopsTemplateAndLevelsAndPostWave[i].Key.Value);
                button.OnClick = OnDeployButtonClick;
            }
            else
            {
                button.gameObject.SetActive(false);
            }

            if (wantToSelectFirst && CanSelectButton(button))
            {
                button.SetSelection(true);
                wantToSelectFirst = false;
            }
            else
            {
                button.SetSelection(false);
            }
        }

        DeployTechniqueButton troopsAbility = null;
        // Technique button i mirrors troop i and is shown only when that troop template has a
        // technique; continue skips the hide at the end of the loop.
        for (int i = 0; i < DeployTechniqueButtons.Count; i++)
        {
            troopsAbility = DeployTechniqueButtons[i];
            if (i < troopsTemplateAndLevelsAndPostWave.Count)
            {
                KeyValuePair<KeyValuePair<TroopTemplate, int>, bool> troopTemplateAndLevelAndPostWave = troopsTemplateAndLevelsAndPostWave[i];
                KeyValuePair<TroopTemplate,int> troopTemplateAndLevel = troopTemplateAndLevelAndPostWave.Key;

                if (EntityConfigUtils.GetTechnique(troopTemplateAndLevel.Key) != null)
                {
                    troopsAbility.gameObject.SetActive(true);
                    troopsAbility.SetTroop(troopsTemplateAndLevelsAndPostWave[i].Key.Key, i, troopsTemplateAndLevelsAndPostWave[i].Key.Value);
                    troopsAbility.OnClick = OnTechniqueButtonClick;
                    troopsAbility.TechniquePressChanged = UpdateSelectedTroopTechnique;
                    troopsAbility.TargetButton.SetTechniqueInfoTip(TechniqueInfoTip);
                    continue;
                }
            }

            troopsAbility.gameObject.SetActive(false);
        }

    }

    void BuildBoostButton()
    {
        // Preselects the index of the last boost used if it is still in the list; otherwise the
        // index keeps its current value.
        List<OwnedBoost> boosts = World.AttackerState.GetAvailableBoosts();
        BattleBoost lastUsedBoost = Session.Instance.Profile.Boosts.GetLastUsedBoost();
        if (lastUsedBoost != null)
        {
            for (int i = 0; i < boosts.Count; i++)
            {
                if (boosts[i].boost == lastUsedBoost)
                {
                    selectedBoostIndex = i;
                    break;
                }
            }
        }
        // With fewer than two boosts there is nothing to choose between, so the selector container
        // is hidden.
        if (boosts == null ||
            boosts.Count < 2)
        {
            if (SelectBoostContainer != null)
            {
                SelectBoostContainer.SetActive(false);
            }
        }
        RefreshBoostButton();
    }

    #region MultipleBoosts

    public void ChangeBoost(BattleDeployButton btn)
    {
        // This is the boost button's click handler in the NotStarted stage; the dialog's choice
        // comes back through OnBoostSelected.
        BoostSelectorDialog.Show(OnBoostSelected, null);
    }

    void OnBoostSelected(BattleBoost boost)
    {
        List<OwnedBoost> boosts = World.AttackerState.GetAvailableBoosts();
        // If the chosen boost is not in the list, the index stays as it was.
        for (int i = 0; i < boosts.Count; i++)
        {
            if (boosts[i].boost == boost)
            {
                selectedBoostIndex = i;
                break;
            }
        }
        RefreshBoostButton();
    }

    public void NextBoost()
    {
        // May move past the end of the list; RefreshBoostButton wraps it.
        selectedBoostIndex++;
        RefreshBoostButton();
    }

    public void PrevBoost()
    {
        selectedBoostIndex--;
        RefreshBoostButton();
    }

    void RefreshBoostButton()
    {
        List<OwnedBoost> boosts = World.AttackerState.GetAvailableBoosts();
        // Hides the deploy container when there are no boosts or no boost can be spent, and leaves
        // the index untouched.
        if (boosts.Count == 0 || !World.AttackerState.CanSpendBoost())
        {
            if (DeployBoostContainer != null)
            {
                DeployBoostContainer.SetActive(false);
            }
            return;
        }
        else
        {
            // Wraps a one-step overshoot: with 3 boosts, index 3 becomes 0 and -1 becomes 2.
            if (selectedBoostIndex >= boosts.Count)
            {
                selectedBoostIndex = 0;
            }
            if (selectedBoostIndex < 0)
            {
                selectedBoostIndex = boosts.Count - 1;
            }

            OwnedBoost boost = boosts[selectedBoostIndex];

            if (DeployBoostContainer != null)
            {
                DeployBoostContainer.SetActive(true);
            }

            if (DeployBoostButton != null)
            {
                DeployBoostButton.SetBoost(World, boost.boost);
            }
        }
    }

    #endregion

    void BuildSpellBar()
    {
        spellBarInvalidated = false;

        if (ManaBar)
        {
            ManaBar.Populate(World);
        }
    }

    /// <summary>
    /// Shared by the troop buttons and, during battle, the boost button. The boost stays selected
    /// only if it was the button clicked and it can deploy. Clicking the boost button passes
    /// CanSelectButton as a non-troop, so every troop button is then deselected.
    /// </summary>
    void OnDeployButtonClick(BattleDeployButton btn)
    {
        if (DeployBoostButton != null)
        {
            DeployBoostButton.SetSelection(btn == DeployBoostButton && DeployBoostButton.CanDeploy());
        }

        if (DeployTroopButtons != null && CanSelectButton(btn))
        {
            foreach (DeployTroopButton deployButton in DeployTroopButtons)
            {
                deployButton.SetSelection(btn == deployButton);
            }
        }
    }

    void OnTechniqueButtonClick(BattleDeployButton btn)
    {
        SelectTechniqueButton(btn.TroopTemplate);
    }

    void SetDraggingDeployButton(BattleDeployButton btn)
    {
        // When dragging is disabled, nothing in this method runs.
        if (GameFeatures.Instance.Deploy_DragDisabled)
        {
            return;
        }

        if (!hasDeployedSomething)
        {
            GameObjectUtils.SetActiveIfExists(DeployTip, btn == null && !UserIsDefending());
        }

        // Calling again with the same button only refreshes the tip.
        if (btn == DraggingDeployButton)
        {
            return;
        }
        
        if(DraggingDeployButton)
        {
            DraggingDeployButton.SetDragging(false);
        }
        // The previous button's drag and radius effect end as cancelled before the new button
        // takes over.
        RemoveDeployVFX(DraggingDeployButton, false);

        DraggingDeployButton = btn;

        InBattleContext context = director.Context;
        if (btn)
        {
            btn.SetDragging(true);

            if (btn.CanDeploy())
            {
                RemoveDeployVFX(btn, false);

                // A fresh radius view is stored for this button and replaces any earlier entry.
                DeployRadiusView vfx = btn.CreateRadiusView();
                if (deployVFX.ContainsKey(btn))
                {
                    deployVFX[btn] = vfx;
                }
                else
                {
                    deployVFX.Add(btn, vfx);
                }
            }

            if (context != null)
            {
                // Any button that is not a troop button is reported as a boost drag.
                context.draggingDeploy = (btn is DeployTroopButton) ? BattleDraggingState.DraggingTroopDeploy : BattleDraggingState.DraggingBoostDeploy;
            }
        }
        else if (context != null)
        {
            context.draggingDeploy = BattleDraggingState.NotDragging;
        }

        Session.Instance.Context.InvalidateContext();
    }

    bool DeployFromButton(BattleDeployButton btn, bool withOffset)
    {
        Logger.LogCh("troops", "Attempting to deploy from " + btn);
        if (Session.Exists)
        {
            // Refuses while the current prompt blocks deployment, and leaves the tip and
            // hasDeployedSomething unchanged.
            var prompt = Session.Instance.Prompts.GetCurrent();
            if (prompt != null && prompt.BlocksDeployment())
            {
                Logger.LogCh("troops", "Blocked by " + prompt);
                return false;
            }
        }

        // Set before TryDeploy, so even a failed deploy hides the tip for good.
        hasDeployedSomething = true;
        GameObjectUtils.SetActiveIfExists(DeployTip, false);
        Vector2 position;
        if (WorldView.Current)
        {
            // Converts the screen pointer to a deploy position and keeps only x and y.
            Vector3 p = World.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, withOffset);
            position = new Vector2(p.x, p.y);
        }
        else
        {
            // Without a world view, the fixed position (20, 20) is used.
            position = new Vector2(20, 20);
        }

		// TryDeploy's second argument receives withOffset inverted.
		bool hasDeployed = btn.TryDeploy(position, !withOffset);
        Logger.LogCh("troops", "Deploy success: " + hasDeployed);

        // The button's radius effect ends as deployed or cancelled, matching the result of
        // TryDeploy.
        RemoveDeployVFX(btn, hasDeployed);

        if (hasDeployed)
        {
            if (ChangeTroopButton != null)
            {
                ChangeTroopButton.SetActive(false);
            }
            if (btn is DeployTroopButton)
            {
                SelectNextTroopButton(btn as DeployTroopButton);

                // Spend costs mana and one of the calls it makes is
                // "TriggerOnSpend" on the VO system (see: InBattleTroopSpendVO, which is on the vo prefabs).
                // By setting this to zero our vo is allowed to play after each deployment, and this logic
                // only applies to the troop vo anyways.
                timeSinceAbilitiesVoice = 0;
            }
        }

        return hasDeployed;
    }

    /// <summary>
    /// Selects the first selectable troop button, starting at the index of the button just deployed
    /// and wrapping around, deselects the others, and deselects the boost. For example, with 4
    /// buttons and index 2 the order is 2, 3, 0, 1, so the same troop stays selected if it can
    /// still deploy.
    /// </summary>
    void SelectNextTroopButton(DeployTroopButton justDeployed)
    {
        int deployedIndex = justDeployed != null ? DeployTroopButtons.IndexOf(justDeployed) : 0;
        if (deployedIndex == -1) // If checking ability button, which is not in the DeployTroopButtons list
            deployedIndex = 0;

        bool alreadySelectedInNew = false;

        for (int i = deployedIndex; i < DeployTroopButtons.Count; i++)
        {
            alreadySelectedInNew = TrySelectTroopButton(DeployTroopButtons[i], alreadySelectedInNew);
        }

        for (int i = 0; i < deployedIndex; i++)
        {
            alreadySelectedInNew = TrySelectTroopButton(DeployTroopButtons[i], alreadySelectedInNew);
        }

        if (DeployBoostButton != null)
        {
            DeployBoostButton.SetSelection(false);
        }
    }

    /// <summary>
    /// selected tells whether an earlier button already took the selection; the method returns the
    /// updated flag for the next call.
    /// </summary>
    bool TrySelectTroopButton(DeployTroopButton button, bool selected)
    {
        if (button == null)
            return selected;

        if (!selected && CanSelectButton(button))
        {
            button.SetSelection(true);
            return true;
        }

        button.SetSelection(false);
        return selected;
    }

    public void ChangeTroopsClicked()
    {
        WorldSetup setup = World.Setup;
        List<TroopShuttle> shuttles = new List<TroopShuttle>();
        foreach (var item in setup.Shuttles)
        {
            shuttles.Add(item);
        }

        BattleSetupTroopSelector squadSelector = BattleSetupTroopSelector.Show(setup.TroopsAvailable, shuttles, null, 0);
        // On confirm, the picks are written into the world setup, the attacker state is told about
        // the change, and the troop bar is flagged for rebuild on the next Update.
        squadSelector.OnConfirm = () =>
        {
            squadSelector.PopulateToBattleWorldSetup(setup);
            World.AttackerState.SetupTroopChanged();

            this.troopBarInvalidated = true;
            
            Dictionary<string, string> parameters = null;
            // PVP setups send their battleId as transaction_id; other setups send null parameters.
            if (setup is PVPWorldSetup) 
            {
                parameters = new Dictionary<string, string> ();
                parameters.Add("transaction_id", (setup as PVPWorldSetup).battleId);
            }

            Analytics.TrackEvent("pvp.troop.select", parameters);
        };

        Analytics.TrackEvent("app.view", "app_funnel_page", "battle_select_troop");
    }


    private float timeSinceAbilitiesVoice = 0;
    private int abilitiesReady;

    /// <summary>
    /// Counts the technique buttons that can act now and finds the ready troop with the lowest mana
    /// cost; on a tie, the earlier button wins.
    /// </summary>
    void CheckAbilities()
    {
        TileEntity nearestAbilityTroop = null;
        int lowestCost = int.MaxValue;
        bool became2OrMoreAbilitiesReady = false;

        int previousAbilitiesReady = abilitiesReady;
        abilitiesReady = 0;

        foreach (DeployTechniqueButton btn in DeployTechniqueButtons)
        {
            if (btn.CanDoAbility(null))
            {
                abilitiesReady++;
                if (btn.TroopEntity != null && btn.TroopEntity.Technique != null)
                {
                    if (nearestAbilityTroop == null || btn.TroopEntity.Technique.GetManaCost() < lowestCost)
                    {
                        lowestCost = btn.TroopEntity.Technique.GetManaCost();
                        nearestAbilityTroop = btn.TroopEntity;
                    }
                }
            }
            else if (btn.HaveSpent)
            {
                // A spent button that can no longer act has its radius effect cancelled.
                RemoveDeployVFX(btn, false);
            }
        }

        // Set only when the count goes from zero ready abilities to at least one.
        if (previousAbilitiesReady == 0 && abilitiesReady > 0)
        {
            became2OrMoreAbilitiesReady = true;
        }

        // The sound plays only if more than 2 seconds have passed since startup or since the last
        // troop deploy.
        if (became2OrMoreAbilitiesReady && timeSinceAbilitiesVoice > 2)
        {
            FactionUtils.PostSoundEvent("abilities_ready", true);
        }

        // With auto-select on, the cheapest ready troop is selected, but only when no troop is
        // selected yet.
        if (nearestAbilityTroop != null && GameFeatures.Instance.TechniqueTap_AutoSelect && techniqueTapController != null)
        {
            if (techniqueTapController.GetSelectedTroop() == null)
            {
                SetSelectedTroop(nearestAbilityTroop);
            }
        }

    }

    /// <summary>
    /// Tells the effect how it ended, then clears the entry, so later calls for the same button do
    /// nothing until a new effect is stored.
    /// </summary>
    private void RemoveDeployVFX(BattleDeployButton btn, bool deployed)
    {
        if (btn != null && deployVFX.ContainsKey(btn) && deployVFX[btn] != null)
        {
            if (deployed)
            {
                deployVFX[btn].Deployed();
            }
            else
            {
                deployVFX[btn].Cancelled();
            }

            deployVFX[btn] = null;
        }
    }

    /// <summary>
    /// Finds the ready technique troop nearest the tap in world space, using squared distances, and
    /// selects it if it lies within TechniqueTap_SelectRadius. For example, a radius of 3 gives a
    /// limit of 9, so a troop 2.5 away (6.25) qualifies.
    /// </summary>
    private bool TryToSelectTroopAtMousePoint()
    {
        if (techniqueTapController != null)
        {
            Vector3 tapPoint = World.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, false);
            TileEntity nearestToTap = null;
            float closestSqrDist = float.MaxValue;
            //Find the closes troop with a valid technique to TapPosition
            foreach (DeployTechniqueButton btn in DeployTechniqueButtons)
            {
                if (btn.CanDoAbility())
                {
                    TileEntity troop = btn.TroopEntity;
                    float sqrDist = (troop.CenterPosition - tapPoint).sqrMagnitude;
                    if (sqrDist < closestSqrDist)
                    {
                        closestSqrDist = sqrDist;
                        nearestToTap = troop;
                    }
                }
            }

            //Check if there are troops within range and could be selected
            if (nearestToTap != null)
            {
                float selectRadius = GameFeatures.Instance.TechniqueTap_SelectRadius;
                if (closestSqrDist < selectRadius * selectRadius)
                {
                    //If there is a valid ability selected, the only targets should be allied troops.
                    TileEntity selectedTroop = techniqueTapController.GetSelectedTroop();
                    // Returning false lets the tap fall through to the cast path in
                    // UpdateTapHandler, so the nearby ally becomes the target.
                    if (selectedTroop != null && selectedTroop.Technique.HasTechnique() && selectedTroop.Technique.CanTargetAllies())
                    {
                        return false;
                    }
                    else
                    {
                        SetSelectedTroop(nearestToTap);
                        return true;
                    }
                }
            }
        }

        return false;

    }


    private void UpdateSelectedTroopTechnique(TileEntity selectedTroop)
    {
        bool troopIsSelected = selectedTroop != null;
        // A null selection does not hide TechniqueInfoTip here; SetSelectedTroop is the method
        // that hides it.
        if (selectedTroop != null && TechniqueInfoTip != null)
        {
            TechniqueInfoTip.SetTroopTechnique(selectedTroop);
            TechniqueInfoTip.gameObject.SetActive(true);
        }

        if (targetModeEnabled != troopIsSelected)
        {
            targetModeEnabled = troopIsSelected;
            GameObjectUtils.SetActiveIfExists(TargetModeOverlay, targetModeEnabled);
            GameObjectUtils.SetActiveIfExists(TargetTip, targetModeEnabled);
            GameObjectUtils.SetActiveIfExists(DeployModeOverlay, !targetModeEnabled);
        }

        // The director is told on every call, even when the mode has not changed.
        director.DraggingSpellChange(troopIsSelected);
    }

    /// <summary>
    /// When the deployable classes change, selection restarts from the first button, so a troop of
    /// an allowed class gets selected.
    /// </summary>
    void OnClassIdsSet()
    {
        SelectNextTroopButton(null);
    }
}
