/*
 * Drives a battle HUD from the primary world's BattleDirector: resource bars, the time-remaining
 * label, the exit button and the end-of-battle flow. Start finds the director and subscribes to
 * it; resource events only set a flag, and Update redraws the bars at most once per frame. When
 * the director reports Finished, the HUD runs the campaign node's end dialog with the post-battle
 * screen as its continuation, or shows that screen directly. Subclasses supply the exit button
 * texts.
 */
using Fabric;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public abstract class BaseBattleHud : BaseHudUi {

    /// <summary>
    /// Dirty flag set by HandleResourceChanged and cleared by UpdateResource.
    /// </summary>
    private bool resourceChanged;

    public ExitBattleButton ExitButton;

    public UILabel TimeRemaining;
    public GameObject TimeRemainingPanel;
    public GameObject HonourPanel;

    protected BattleDirector Director;

    public ResourceAmountSymbol AlloyTotalBar;
    public ResourceAmountSymbol GoldTotalBar;

    public ResourceAmountSymbol GoldReceivingBar;
    public ResourceAmountSymbol HonorBar;

    protected bool TestMode;

    private ChannelHider endOfBattleHider;

    public TileWorld World {
        get { return TileWorld.Primary; }
    }

    /// <summary>
    /// Gold and alloy totals offered to raid, captured once in Start and read only when remaining
    /// raidable amounts are shown.
    /// </summary>
    private Dictionary<ResourceType, int> totalRaidable = new Dictionary<ResourceType, int>();

    protected virtual void Start() {
        Director = World.FindComponent<BattleDirector>();
        Director.StageChanged += HandleBattleStageChanged;

        Director.StolenResources.Changed += HandleResourceChanged;

        totalRaidable[ResourceType.Gold] = Director.Setup.FindTotalResourceGivenToRaid(ResourceType.Gold);
        totalRaidable[ResourceType.Alloy] = Director.Setup.FindTotalResourceGivenToRaid(ResourceType.Alloy);
        
        // The first draw is not animated, so the bars start at their real values.
        UpdateResource(animate: false);

        if (ExitButton) {
            ExitButton.Confirmed += RetreatBattle;
            ExitButton.TitleText = GetExitText();
            ExitButton.ConfirmText = GetExitButtonText();
            // When exit is not allowed the button is hidden, but its Confirmed handler stays
            // attached.
            if (CanExit == false) {
                ExitButton.gameObject.SetActive(false);
            }
        }
        if (HonourPanel != null) {
            HonourPanel.SetActive(false);
        }

    }

    public abstract string GetExitText();
    public abstract string GetExitButtonText();

    protected virtual void Update() {
        if (resourceChanged) {
            UpdateResource(true);
        }

        // Stays false when the director or label is missing, which hides the panel below.
        var showTime = false;
        if (Director != null && TimeRemaining) {
            showTime = Director.ShouldCareAboutTime();

            if (!showTime) {
                TimeRemaining.gameObject.SetActive(false);
            }
            else if (Director != null){
                TimeRemaining.gameObject.SetActive(true);
                // Floors to whole seconds, so 12.7 seconds left shows as 12.
                TimeRemaining.text = DateUtils.CreateFriendlyTimeSpanString(Mathf.FloorToInt(Director.TimeRemaining));
            }
        }

        TimeRemainingPanel.SetActiveIfExists(showTime);

        if (Director != null) {
            // A ChannelHider exists only while FinishImminent is true: it is added with the
            // battlefinishimminent channel when the flag rises and destroyed when the flag drops.
            if (endOfBattleHider && !Director.FinishImminent) {
                Destroy(endOfBattleHider);
            }
            else if (!endOfBattleHider && Director.FinishImminent) {
                endOfBattleHider = gameObject.AddComponent<ChannelHider>();
                endOfBattleHider.SetChannel("battlefinishimminent");
            }
        }
    }

    public virtual void RetreatBattle() {
        Director.Retreat();
    }

    protected virtual void HandleBattleStageChanged(BattleDirectorStage stage) {
        if (stage == BattleDirectorStage.Finished) {

            // yeah lets not use the result thing if we have triggers
            if (World.Setup.ShowResultScreen) {
                // True only when RunDialogDirect reports a dialog; ShowPostBattleScreen is then
                // its callback instead of being called here, so the screen is shown once.
                var hadDialog = false;
                if (World != null && World.Setup != null) {
                    var setup = World.Setup;
                    var node = setup.GetCampaignNode();
                    if (node != null) {
                        var battle = World.FindComponent<BattleDirector>();
                        if (battle != null) {
                            DialogScript script = null;
                            // Chooses the node's win or lose script from the director's outcome.
                            if (battle.UserWon) {
                                script = node.endWinDialog;
                            }
                            else {
                                script = node.endLoseDialog;
                            }

                            if (script != null) {
                                if (Session.Instance.Prompts != null) {
                                    hadDialog = Session.Instance.Prompts.RunDialogDirect(script, ShowPostBattleScreen);
                                }
                            }
                        }
                    }
                }

                if (!hadDialog) {
                    ShowPostBattleScreen();
                }
            } else {
                Logger.InfoCh("tileworld", "Battle finished but World.Setup.ShowResultScreen is false. Assuming trigger system will do the actual ending to go to a different screen.");
            }
        }
    }

    private void ShowPostBattleScreen() {
        // Music stops before the results screen opens.
        Sound.StopMusic();
        PostBattleScreen.Show(World);
    }

    void HandleResourceChanged(ResourceType arg1, int arg2, int arg3) {
        resourceChanged = true;
    }

    void UpdateResourceBar(ResourceAmountSymbol resourceBar, ResourceType resourceType, bool animate) {
        if (resourceBar) {
            // With the feature on, the bar shows what is left to raid, for example 1000 offered
            // minus 250 stolen shows 750 of 1000; otherwise it shows profile amount plus stolen
            // against the profile cap.
            if (GameFeatures.Instance.Battle_ShowRaidableRemains && totalRaidable.ContainsKey(resourceType)) {
                var fullAmount = totalRaidable[resourceType];
                var currentAmount = fullAmount - Director.StolenResources.Get(resourceType);
                resourceBar.SetAmount(currentAmount, fullAmount, animate);
            } else {

                // Lets show the total amount of resources the player will have
                // after this battle is over.
                UserProfile profile = Session.Instance.Profile;
                var current = profile.Resources.Get(resourceType);
                if (Director != null) {
                    current += Director.StolenResources.Get(resourceType);
                }
                resourceBar.SetAmount(current, profile.Resources.GetCap(resourceType), animate);
            }
        }
    }

    protected void UpdateResource(bool animate) {
        resourceChanged = false;
        UpdateResourceBar(GoldTotalBar, ResourceType.Gold, animate);
        UpdateResourceBar(AlloyTotalBar, ResourceType.Alloy, animate);

        // This bar always uses profile gold plus stolen gold against the cap, whatever the feature
        // flag says.
        if (GoldReceivingBar) {
            UserProfile profile = Session.Instance.Profile;
            var current = profile.Resources.Get(ResourceType.Gold);
            if (Director != null) {
                current += Director.StolenResources.Get(ResourceType.Gold);
            }
            GoldReceivingBar.SetAmount(current, profile.Resources.GetCap(ResourceType.Gold), animate);
        }
    }
}
