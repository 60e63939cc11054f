/*
 * Runs a dialog for donating a chosen amount of a resource to an alliance project through a slider
 * whose steps match the donation chunks still needed. Setup binds to the next level's status, or
 * the current one when there is no next, and re-runs UpdateStatus on its Updated event; profile
 * resource changes redraw the slider fill and the donate button. UpdateStatus recomputes the
 * remaining amount, which is also the slider cap, and keeps the chosen amount as the cap shrinks.
 * OnDonateClicked checks resources unless the upgrade is free, then ContributeToProject updates
 * local state and sends the request, recording analytics on the response.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.tween;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using com.torvinex.wolf.util;
using comms;

public class ProjectDialog : BaseDialog
{

    public UILabel PercentageComplete;
    public UILabel AmountRemaining;
    public UILabel TotalRequired;
    public UILabel TotalContributed;
    public ResourceAmountSymbol AmountRemainingResource;
    public ResourceAmountSymbol TotalRequiredResource;
    public ResourceAmountSymbol TotalContributedResource;
    public UILabel MaxContributable;
    public UISprite DonationSliderFill;
    public UISlider DonationSlider;

    public ResourceAmountSymbol[] DonationAmounts = new ResourceAmountSymbol[0];

    public PortraitPanelSymbol Portrait;
    public PortraitPanelSymbol PreviousPortrait;

    public UISprite Totalizer;
    public UISprite TotalizerAddition;

    public ProjectLeaderboard Leaderboard;

    public ButtonSymbol DonateButton;

    /// <summary>
    /// Remaining amount still to donate, used as the slider's maximum; Setup first sets it to the
    /// full requirement and UpdateStatus then subtracts what has been donated.
    /// </summary>
    private int amountRequired = 0;

    private AllianceProjects.ProjectStatusPair StatusPair;

    /// <summary>
    /// The status being donated to: the next level, or the current level when no next level exists.
    /// </summary>
    AllianceProjectStatus Status => StatusPair.Next ?? StatusPair.Current;

    private StoredResources profileResources;

    public ProjectLeaderboardDialog LeaderboardDialogPrefab;

    /// <summary>
    /// Resource changes can alter what the player can afford, so the slider fill follows them;
    /// OnDestroy removes this handler.
    /// </summary>
    void Awake()
    {
        profileResources = Session.Instance.Profile.Resources;
        profileResources.Changed += UpdateSliderFill;
    }

    public void Setup(AllianceProjects.ProjectStatusPair pair)
    {
        // Unsubscribes from the previous status before replacing the pair, so a reused dialog does
        // not refresh for an old project.
        if (Status != null)
        {
            Status.Updated -= UpdateStatus;
        }
        StatusPair = pair;
        Status.Updated += UpdateStatus;

        if (Leaderboard)
        {
            Leaderboard.Setup(Status);
        }

        if (Portrait)
        {
            Portrait.SetTemplate(Status.Template);
        }

        if (PreviousPortrait)
        {
            bool hasPrevious = StatusPair.Current != null;
            if (hasPrevious)
            {
                PreviousPortrait.SetTemplate(StatusPair.Current.Template);
            }

            PreviousPortrait.gameObject.SetActive(hasPrevious);
        }

        Dialog.Title = Lang.Tran(Status.Template.name);

        // With no resource requirement the slider and amount symbols are left unconfigured;
        // UpdateStatus hides them.
        var resourceRequired = Status.Template.resourceRequired;
        if (resourceRequired != null)
        {
            foreach (var symbol in this.DonationAmounts)
            {
                symbol.SetType(resourceRequired.type);
            }
        
            amountRequired = resourceRequired.amount;
            // The slider opens at one chunk; later status updates keep the chosen amount.
            DonationSlider.value = 1.0f / (float)Status.Template.donationChunks;
            PopulateUtil.Populate(TotalRequired, resourceRequired.amount.ToString());
            if (TotalRequiredResource)
            {
                TotalRequiredResource.SetType(resourceRequired.type);
                TotalRequiredResource.SetAmount(resourceRequired.amount, false);
            }
        }

        UpdateStatus();
        UpdateSliderFill();
    }

    /// <summary>
    /// Reads the player's holding of the required resource and passes it on; the event handler
    /// overload ignores its type and delta.
    /// </summary>
    void UpdateSliderFill()
    {
        var resourceRequired = Status.Template.resourceRequired;
        if (resourceRequired != null && profileResources != null)
        {
            var owned = profileResources.Get(resourceRequired.type);
            UpdateSliderFill(resourceRequired.type, owned, 0);
        }
    }

    void UpdateSliderFill(ResourceType type, int owned, int delta)
    {
        if (DonationSliderFill)
        {
            var cap = GetSliderCap();
            // Fill is the owned amount over the remaining amount, e.g. 300 owned of 600 remaining
            // fills half the bar.
            DonationSliderFill.fillAmount = (float)owned / (float)cap;

        }

        UpdateDonateButtonEnabled();
    }

    void UpdateDonateButtonEnabled()
    {
        if (DonateButton)
        {
            // A free upgrade can always be confirmed; otherwise the slider must select at least
            // one unit.
            DonateButton.Enabled = IsAFreeUpgrade() || GetDonationSliderAmount(GetSliderCap()) > 0;
        }
    }

    void OnDestroy()
    {
        if (Status != null)
        {
            Status.Updated -= UpdateStatus;
        }

        if (profileResources != null)
        {
            profileResources.Changed -= UpdateSliderFill;
        }
    }

    void UpdateStatus()
    {

        if (!this) { return; }

        // A requirement of zero is treated like no requirement, which hides the slider, as does a
        // completed status.
        var hasResourceRequirement = Status.Template.resourceRequired != null && Status.Template.resourceRequired.amount > 0;
        bool isInProgress = hasResourceRequirement && !Status.Complete;
        DonationSlider.gameObject.SetActive(isInProgress);
        foreach (var symbol in DonationAmounts)
        {
            symbol.gameObject.SetActive(isInProgress);
        }

        if(hasResourceRequirement)
        {
            int cap = GetSliderCap();
            // The current choice is read against the old cap before amountRequired is updated.
            // Example: old cap 1000 at slider 0.3 gives 300; after donations leave 600 remaining,
            // 300 is kept and the slider becomes 0.5. If the choice exceeds the new cap it is
            // clamped down to it.
            int currentValue = GetDonationSliderAmount(cap);

            int totalRequired = Status.Template.resourceRequired.amount;
            // Clamping to the total keeps the remaining amount from going negative when donations
            // exceed the requirement.
            int totalDonatedSoFar = Math.Min(totalRequired, Status == null ? 0 : Status.TotalDonated);
            amountRequired = totalRequired - totalDonatedSoFar;

            cap = GetSliderCap();
            if (currentValue > cap)
            {
                currentValue = cap;
            }

            SetDonationSliderAmount(currentValue, cap);

            PopulateUtil.Populate(MaxContributable, cap.ToString());
            PopulateUtil.Populate(PercentageComplete, Lang.Tran("percent", new Dictionary<string, string> { { "Percent", Mathf.RoundToInt(Status.Progress * 100).ToString() } }, "[Percent]%"));

            PopulateUtil.Populate(AmountRemaining, (totalRequired - totalDonatedSoFar).ToString());
            if (AmountRemainingResource) 
            {
                AmountRemainingResource.SetType(Status.Template.resourceRequired.type);
                AmountRemainingResource.SetAmount(totalRequired - totalDonatedSoFar, false); 
            }
        
            PopulateUtil.Populate(TotalContributed, totalDonatedSoFar.ToString());
            if (TotalContributedResource) 
            {
                TotalContributedResource.SetType(Status.Template.resourceRequired.type);
                TotalContributedResource.SetAmount(totalDonatedSoFar, false); 
            }

            if (Totalizer)
            {
                // The totalizer tweens to the donated fraction over 0.25 seconds, and the addition
                // sprite rotates to the same point on the circle, e.g. a quarter donated gives 90
                // degrees.
                var fillAmount = (float)totalDonatedSoFar / (float)totalRequired;
                TweenFill.Begin(Totalizer.gameObject, 0.25f, fillAmount);

                if (TotalizerAddition)
                {
                    TweenRotation.Begin(TotalizerAddition.gameObject, 0.25f, Quaternion.AngleAxis(fillAmount * 360.0f, Vector3.back));
                }
            }            
        }        
    }

    int GetSliderCap()
    {
        int maxAmount = amountRequired;
        return maxAmount;
    }

    int GetDonationSliderAmount(int cap)
    {
        // Converts the slider's 0..1 position to a whole amount, e.g. 0.5 of a 600 cap gives 300.
        return Mathf.RoundToInt(DonationSlider.value * cap);
    }

    void UpdateTotalizerAddition()
    {
        if (DonationSlider && TotalizerAddition && Status.Template != null && Status.Template.resourceRequired != null)
        {
            // Preview fill is measured against the full requirement, not the remaining amount, so
            // it matches the totalizer's scale.
            TotalizerAddition.fillAmount = (float)GetDonationSliderAmount(GetSliderCap()) / (float)Status.Template.resourceRequired.amount;
        }
    }

    void SetDonationSliderAmount(int value, int cap)
    {
        // Example: a requirement of 1000 in 4 chunks gives 250 per chunk; with 600 remaining that
        // is 3 chunks, so the slider has 4 steps.
        var donationChunkAmount = Mathf.CeilToInt(Status.Template.resourceRequired.amount / Status.Template.donationChunks);
        var donationChunksForCap = (int)Math.Ceiling(amountRequired / (float)donationChunkAmount);
        // One step per chunk still needed plus the zero position; the value is then set to the
        // passed value as a fraction of the cap.
        DonationSlider.numberOfSteps = 1 + donationChunksForCap;
        // A zero cap, when nothing remains, puts the slider at 0 instead of dividing by zero.
        DonationSlider.value = cap > 0 ? (float)value / (float)cap : 0f;

        UpdateTotalizerAddition();
        UpdateSliderFill();
    }

    /// <summary>
    /// Refreshes the preview sprite and every amount symbol from the slider's current position.
    /// </summary>
    public void OnDonationSliderUpdated()
    {
        int cap = GetSliderCap();
        int value = GetDonationSliderAmount(cap);

        UpdateTotalizerAddition();

        foreach (var symbol in DonationAmounts)
        {
            symbol.SetAmount(value, cap);
        }
    }

    public void OnDonateClicked()
    {
        // Nothing is donated if Awake did not capture the profile's resources.
        if (profileResources != null)
        {
            var donationAmount = GetDonationSliderAmount(GetSliderCap());
            var template = Status.Template;

            if (IsAFreeUpgrade())
            {
                ContributeToProject(template, donationAmount);
            }
            else
            {
                Requirements.Act(ConfigUtils.CreateResource(template.resourceRequired.type, donationAmount), (RequirementActionResult resourceRequirementResult) =>
                {
                    if (resourceRequirementResult.Success)
                    {
                        ContributeToProject(template, donationAmount);
                    }
                });
            }
        }
    }

    bool IsAFreeUpgrade()
    {
        return Status.Template.resourceRequired == null || Status.Template.resourceRequired.amount == 0;
    }

    void ContributeToProject(AllianceProjectTemplate template, int donationAmount)
    {
        AllianceProjectDonationTO justContributed = null;

        // With mocked comms the resource is spent locally and no request is sent; otherwise, when
        // online, the donation is recorded locally before the request so the UI moves at once.
        if (DeviceSettings.MockedComms)
        {
            if (template.resourceRequired != null)
            {
                profileResources.Spend(template.resourceRequired.type, donationAmount);
            }

            justContributed = Status.AddMyDonation(donationAmount);

            UpdateStatus();
            return;
        }

        if (Session.Instance.Network.IsOnline())
        {
            justContributed = Status.AddMyDonation(donationAmount);

            UpdateStatus();
        }

        ContributeToAllianceProjectCommand.Request(template,
            donationAmount,
            justContributed == null ? 0 : justContributed.lastDonationTimestamp,
             (WolfServiceResp resp) =>
             {
                // update the UI for real here.
                if (this)
                    {
                        UpdateStatus();
                    }

                 string NAME = "alliance.project.progress";
                 Dictionary<string, string> data = new Dictionary<string, string>();
                 data.Add("ig_item", template.id);
                 data.Add("ig_item_group", "project");
                 data.Add("ig_progress", Convert.ToInt32(Status.Progress * 100).ToString());
                 // The currency type is left out of the analytics data for free upgrades, which
                 // have no required resource.
                 if (template.resourceRequired != null)
                 {
                     data.Add("ig_item_currency_type", template.resourceRequired.type.ToString());
                 }
                 data.Add("ig_item_quantity", donationAmount.ToString());

                 Analytics.TrackEvent(NAME, data);
             },
            (() => {
                OfflineUtils.ShowDonationOfflineFail();
            }));
    }

    public void OnLeaderboardClicked()
    {
        // The leaderboard dialog gets the whole pair, not just the active status.
        var dialog = this.OpenSubDialog<ProjectLeaderboardDialog>(LeaderboardDialogPrefab);
        dialog.Setup(StatusPair);
    }
}
