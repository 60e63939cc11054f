/*
 * Drives the alliance-map context menu for one project, shown through Show via the map UI and
 * filled by Setup with a current/next level pair. Setup subscribes to that pair's Updated and
 * Completed events, so later server changes re-run UpdateStatus, which picks one of three states:
 * max level when there is no next level, locked when the next level's requirement fails, or
 * upgrading, which builds the contribution grid from the donation list. Update runs every frame to
 * catch the end of the player's donation cooldown, keep the skip cost current and resize the grid
 * widget. ContributeClicked and PayToSkipCooldownClicked each check the player's resources with
 * Requirements.Act before sending a command and refreshing.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Linq;

using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.tween;
using com.torvinex.wolf.config;
using com.torvinex.wolf.util;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using comms;

public class AllianceProjectContextMenu : AllianceContextMenu
{
    [SerializeField] AllianceProjectContributionGridEntry gridPrefab;

    [SerializeField] UILabel titleLabel;
    [SerializeField] UILabel descriptionLabel;
    [SerializeField] UILabel perksListLabel;
    [SerializeField] UILabel levelLabel;
    [SerializeField] UILabel nextLevelLabel;
    [SerializeField] UILabel nextLevelUnlocksLabel;
    [SerializeField] UILabel progressToNextLevelLabel;
    [SerializeField] UILabel contributionsOfRequired;
    [SerializeField] ButtonSymbol contributeButton;
    [SerializeField] GameObject contributeContainer;
    [SerializeField] ResourceAmountSymbol allianceRewardResource;
    [SerializeField] UILabel allianceRewardLabel;
    [SerializeField] ResourceAmountSymbol contributionAmount;

    [SerializeField] ResourceAmountSymbol skipCooldownAmount;
    [SerializeField] Countdown cooldownCountdown;


    [SerializeField] UIGrid contributionsGrid;

    [SerializeField] GameObject[] hiddenWhenUnbuilt;

    [Header("Max Level")]
    [SerializeField] GameObject maxLevelNode;
    [SerializeField] GameObject[] nextLevelObjects = new GameObject[0];

    [Header("Locked")]
    [SerializeField] GameObject lockedNode;
    [SerializeField] InlineIconSymbol lockedRequirementSymbol;

    [Header("Upgrading")]
    [SerializeField] GameObject upgradingNode;
    [SerializeField] GameObject debugComplete;
    [SerializeField] GameObject[] cooldownObjects = new GameObject[0];

    /// <summary>
    /// Reused grid entry instances that ContentFiller fills from the padded donation list on each
    /// refresh.
    /// </summary>
    List<AllianceProjectContributionGridEntry> contributionUIs = new List<AllianceProjectContributionGridEntry>();

    /// <summary>
    /// The pair being shown; Current is the built level (null before the project is built) and Next
    /// the level being worked towards (null at max level).
    /// </summary>
    private AllianceProjects.ProjectStatusPair status;
    /// <summary>
    /// Time at which the local player may donate again; UpdateStatus recomputes it from the
    /// player's own donation and resets it to null on each upgrading refresh.
    /// </summary>
    private DateTime? donationEnabledAt;
    /// <summary>
    /// Cooldown state from the previous frame, so Update can detect when the cooldown ends.
    /// </summary>
    private bool wasInCooldown;

    /// <summary>
    /// True only when a cooldown end time is known and the server clock has not reached it yet; a
    /// null time means no cooldown.
    /// </summary>
    private bool inCooldown => donationEnabledAt.HasValue && ServerTime.Instance.GetCurrentTime() < donationEnabledAt.Value;

    /// <summary>
    /// Returns false without opening anything when no alliance map UI is active.
    /// </summary>
    public static bool Show(AllianceProjects.ProjectStatusPair status)
    {
        if (AllianceMapUI.Current != null)
        {
            AllianceMapUI.Current.OpenProjectContextMenu(status);
            return true;
        }

        return false;
    }

    public void Setup(AllianceProjects.ProjectStatusPair status)
    {
        this.status = status;

        // Removing each handler before adding it keeps a single subscription when Setup runs again
        // for the same status objects, so one event never triggers several refreshes.
        if (status.Next != null)
        {
            status.Next.Completed -= UpdateNewLevel;
            status.Next.Completed += UpdateNewLevel;
            status.Next.Updated -= UpdateStatus;
            status.Next.Updated += UpdateStatus;
        }
        if (status.Current != null)
        {
            status.Current.Updated -= UpdateStatus;
            status.Current.Updated += UpdateStatus;
        }
    
        UpdateStatus();
    }

    /// <summary>
    /// Called when the next level completes: it looks up the pair whose Current now has the
    /// completed template's id and re-runs Setup on it, so the menu moves to the new level. The
    /// `this` check stops the work once the Unity object has been destroyed.
    /// </summary>
    void UpdateNewLevel()
    {
        if (this && status.Next != null && Session.HasProfile && Session.Instance.Profile.Alliance != null)
        {
            var val = Session.Instance.Profile.Alliance.Projects.GetProjectStatusPairs().Find((AllianceProjects.ProjectStatusPair pair) => 
                pair.Current != null && pair.Current.Template.id == status.Next.Template.id
            );
            Setup(val);
        }
    }


    void Update()
    {
        // Refreshes once when the cooldown goes from active to over, which brings the contribute
        // button back without waiting for a server event.
        bool cooling = inCooldown;
        if (wasInCooldown && !cooling)
        {
            UpdateStatus();
        }
        wasInCooldown = cooling;

        UpdateCooldownSkipCost();

        // Sets the grid widget's height to its children's bounds, rounded up to a whole pixel, so
        // the surrounding layout follows the number of rows.
        var dynamicLayout = contributionsGrid.GetComponent<UIWidget>();
        if (dynamicLayout) 
        {
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(contributionsGrid.transform);
            dynamicLayout.height = Mathf.CeilToInt(bounds.size.y);
        }
    }

    void UpdateCooldownSkipCost()
    {
        if (inCooldown)
        {
            // Cost is recomputed from the time still remaining, so the displayed premium price
            // falls as the countdown runs.
            skipCooldownAmount.Set(ResourceType.Premium, TimeCost.GetCostForTime(donationEnabledAt.Value - ServerTime.Instance.GetCurrentTime()), false);
        }
    }

    void UpdateStatus()
    {
        // Guards against events that arrive after the menu has been destroyed.
        if (!this || !this.gameObject) { return; }
        // Hides all state nodes first; exactly one of maxLevel, locked or upgrading is then
        // switched back on by the branch below.
        GameObjectUtils.SetActiveIfExists(lockedNode, false);
        GameObjectUtils.SetActiveIfExists(upgradingNode, false);
        GameObjectUtils.SetActiveIfExists(maxLevelNode, false);
        GameObjectUtils.SetActiveIfExists(debugComplete, false);

        // Shows the built level if there is one, else the next; donations and costs come from the
        // next level, falling back to the current one.
        var statusToDisplay = status.Current ?? status.Next;
        var futureStatus = status.Next ?? status.Current;

        // Example: Current null and Next level 1 gives building, level 1, nextLevel 1; Current
        // level 3 and Next level 4 gives level 3 and nextLevel 4. A Current at level 0 also counts
        // as unbuilt and shows as level 1.
        var building = status.Current == null || status.Current.Template.level == 0;

        var level = Mathf.Max(1, statusToDisplay.Template.level);
        int nextLevel = building ? 1 : level + 1;

        PopulateUtil.Populate(titleLabel, Lang.Tran(statusToDisplay.Template.upgradePath.name));
        PopulateUtil.Populate(descriptionLabel, Lang.Tran(statusToDisplay.Template.upgradePath.description));
        PopulateUtil.Populate(levelLabel, Lang.Tran("level-n", "Level", level.ToString(), "Level [Level]"));
        PopulateUtil.Populate(nextLevelLabel, Lang.Tran("level-n", "Level", nextLevel.ToString(), "Level [Level]"));
        PopulateUtil.Populate(nextLevelUnlocksLabel, Lang.Tran("level-n-unlocks", "Level", nextLevel.ToString(), "Level [Level] Unlocks"));

        foreach (var hiddenWhenUnbuiltObj in hiddenWhenUnbuilt)
        {
            GameObjectUtils.SetActiveIfExists(hiddenWhenUnbuiltObj, !building);
        }

        if (status.Next == null)
        {
            GameObjectUtils.SetActiveIfExists(maxLevelNode, true);
        }
        else if (status.Next.Template.requirement != null && BasePredicate.Create(status.Next.Template.requirement) is BasePredicate requirement && !requirement.Evaluate(Session.Instance.RequirementContext))
        {
            // Locked branch: the requirement built from the next level's template failed against
            // the session's requirement context, and the symbol shows its goal value with
            // thousands separators.
            GameObjectUtils.SetActiveIfExists(lockedNode, true);
            if (lockedRequirementSymbol != null)
            {
                lockedRequirementSymbol.SetRightText(StringUtils.AddCommasToNumber(requirement.GetGoalProgress()));
            }
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(upgradingNode, true);

            List<AllianceProjectDonationTO> donationsSorted = futureStatus.GetSortedDonations();
            List<AllianceProjectDonationTO> donations = new List<AllianceProjectDonationTO>();

            var template = futureStatus.Template;
            // Without a resource requirement there is nothing to donate, so the menu closes
            // instead of drawing an empty grid.
            if (template.resourceRequired == null) { Close(); return; }

            int chunkSize = ConfigUtils.DonationChunkAmount(template);

            donationEnabledAt = null;
            // Only the local player's entries set the cooldown end, computed as the donation's
            // timestamp plus the template's cooldownSeconds; if the player has several entries,
            // the last one in sorted order wins.
            foreach (var d in donationsSorted)
            {
                if (d.clide == Session.Instance.Profile.Clide)
                {
                    donationEnabledAt = DateUtils.UnixTimeStampToDateTime(d.cooldownTimestamp).AddSeconds(template.cooldownSeconds);
                }

                // splitting up the donations so that each "chunk" is its own entry in the list
                var donation = (AllianceProjectDonationTO)d.DeepCopy();
                // Example: chunk size 100 and donated 340 gives 3.4, rounded to 3 entries of 100
                // each; all of them refer to the same copied object.
                int splitCount = Mathf.RoundToInt((float)donation.donated / (float)chunkSize);
                donation.donated = chunkSize;
                while (splitCount-- > 0)
                {
                    donations.Add(donation);
                }
            }

            if (allianceRewardResource)
            {
                // The fame reward is cast to int for the resource symbol, while the label below
                // uses the untruncated value.
                allianceRewardResource.SetAmount((int)template.famePoints);
            }
            if (allianceRewardLabel)
            {
                allianceRewardLabel.text = Lang.Tran("alliance-fame-reward", "Fame", template.famePoints.ToString(), "Kingdom Fame: +[Fame]");
            }

            // Cooldown timing is refreshed here because donationEnabledAt was just recomputed
            // above.
            UpdateCooldownSkipCost();
            if (cooldownCountdown && inCooldown)
            {
                cooldownCountdown.SetTargetTime(donationEnabledAt.Value);
            }

            // Contributing and the cooldown objects are mutually exclusive: one set is visible
            // while cooling, the other while not.
            if (contributeContainer) { contributeContainer.SetActive(status.Next != null && !inCooldown); }
            foreach (var cooldownObjectChild in cooldownObjects)
            {
                GameObjectUtils.SetActiveIfExists(cooldownObjectChild, status.Next != null && inCooldown);
            }
            foreach (var nextLevelObject in nextLevelObjects)
            {
                nextLevelObject.SetActive(status.Next != null);
            }
            PopulateUtil.Activate(progressToNextLevelLabel, status.Next == null ? Lang.Tran("project-contributors", "Project contributors") : Lang.Tran("project-progress-to-level-n", "Level", nextLevel.ToString(), "Progress to Level [Level]"));

            if (perksListLabel)
            {
                // Each perk is cast to ValueModifierPerk; the fallback text splits the camel-case
                // perk type into words, so a type named FoodProduction becomes "Food Production
                // [Value]".
                perksListLabel.text = String.Join("\n", template.perks.Select((perk) => Lang.Tran("perk-" + ((ValueModifierPerk)perk).perkType + "-oneline", "Value", ((ValueModifierPerk)perk).value.ToString(), Regex.Replace(((ValueModifierPerk)perk).perkType.ToString(), "([a-z])([A-Z])", "$1 $2") + " [Value]")).ToArray());
            }

            // Integer division: a requirement of 1000 with a chunk of 100 gives 10 slots, and the
            // label reads donations.Count of that, e.g. 3/10.
            int totalContributionsRequired = template.resourceRequired.amount / chunkSize;
            PopulateUtil.Populate(contributionsOfRequired, Lang.Tran("number-of-number", new Dictionary<string, string> { { "Numerator", donations.Count.ToString() }, { "Denominator", totalContributionsRequired.ToString() } }, "[Numerator]/[Denominator]"));
            // Null entries pad the list so every open slot is drawn, as an empty contribution, in
            // the grid.
            while (donations.Count < totalContributionsRequired)
            {
                donations.Add(null);
            }

            var dynamicLayout = contributionsGrid.GetComponent<UIWidget>();
            if (dynamicLayout) 
            {
                // Height is cleared before refilling so the Update pass measures only the new grid
                // content.
                dynamicLayout.height = 0;
            }

            ContentFiller.ContentFill(contributionsGrid.gameObject, gridPrefab, contributionUIs, donations, (ui, contribution) =>
            {
                ui.Setup(contribution);
            });

            if (contributionAmount)
            {
                contributionAmount.Set(template.resourceRequired.type, chunkSize, false);
            }
        }
    }

    /// <summary>
    /// Reads donationEnabledAt.Value, so it relies on a cooldown having been set by UpdateStatus.
    /// The remaining time is taken once and used both for the premium cost and for the seconds sent
    /// with the command.
    /// </summary>
    public void PayToSkipCooldownClicked()
    {
        var template = status.Next.Template;
        var cooldownRemaining = donationEnabledAt.Value - ServerTime.Instance.GetCurrentTime();
        var costAmount = TimeCost.GetCostForTime(cooldownRemaining);
        var skipCost = ConfigUtils.CreateResource(skipCooldownAmount.Type, costAmount);

        Requirements.Act(skipCost, (RequirementActionResult result) =>
        {
            if (!result.Success) { return; }
            PayToSkipAllianceProjectCooldownCommand.CreateAndEnqueue(template, skipCost, (int)cooldownRemaining.TotalSeconds);

            UpdateStatus();
        });
    }

    public void DebugCompleteClicked()
    {
    }

    /// <summary>
    /// Donates exactly one chunk of the next level's required resource. With mocked comms it spends
    /// locally, records the donation and stops there; when online it records the donation locally
    /// and refreshes before the server replies, and passes that entry's timestamp with the request
    /// (0 when nothing was recorded).
    /// </summary>
    public void ContributeClicked()
    {
        var profileResources = Session.Instance.Profile.Resources;
        var Status = status.Next;
        var template = status.Next.Template;
        int donationAmount = ConfigUtils.DonationChunkAmount(template);
        Requirements.Act(ConfigUtils.CreateResource(template.resourceRequired.type, donationAmount), (RequirementActionResult result) =>
        {
            if (!result.Success) { return; }
            AllianceProjectDonationTO justContributed = null;

            if (DeviceSettings.MockedComms)
            {
                profileResources.Spend(template.resourceRequired.type, donationAmount);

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
                         // The callback can arrive after the menu is destroyed, so only a live
                         // menu is refreshed; the analytics event is sent either way.
                         UpdateStatus();
                     }

                     string NAME = "alliance.project.progress";
                     Dictionary<string, string> data = new Dictionary<string, string>();
                     data.Add("ig_item", template.id);
                     data.Add("ig_item_group", "project");
                     // Progress is a fraction, sent as a whole percent, e.g. 0.42 becomes 42.
                     data.Add("ig_progress", Convert.ToInt32(Status.Progress * 100).ToString());
                     data.Add("ig_item_currency_type", template.resourceRequired.type.ToString());
                     data.Add("ig_item_quantity", donationAmount.ToString());

                     Analytics.TrackEvent(NAME, data);
                 },
                (() => {
                    OfflineUtils.ShowDonationOfflineFail();
                }));
        });
    }

    /// <summary>
    /// Closes this menu first, then has the map select the project that is in progress.
    /// </summary>
    public void ShowProjectInProgress()
    {
        Close();
        AllianceMapUI.Current.SelectInProgressProject();
    }
}
