/*
 * Shows the reward dialog for a contribution to an alliance project. Preload makes sure the
 * alliance's projects and member list are loaded before onLoaded runs. Setup then takes the
 * project template id from the first reward's source and fills the top-contributor row, the
 * player's own row, the cooldown timer, the portrait and the title. When there is no profile or
 * alliance, Setup closes the dialog instead of filling it. Both methods read the session profile
 * and keep no state of their own between calls.
 */
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AllianceProjectRewardDialog : RewardDialog
{
    [SerializeField]
    private ProjectLeaderboardDonation topContributor;

    [SerializeField]
    private ProjectLeaderboardDonation myContribution;

    [SerializeField]
    private PortraitPanelSymbol projectPortrait;

    [SerializeField]
    private Countdown cooldownTimer;

    [SerializeField]
    private GameObject reward;

    [SerializeField]
    private GameObject statBoost;

    [SerializeField]
    private GameObject descOnly;

    [SerializeField]
    private MonoBehaviour disableBehavior;

    [SerializeField]
    private UILabel titleLabel;

    /// <summary>
    /// Expects collection.rewardCounts to hold at least one entry, because First() below throws on
    /// an empty sequence.
    /// </summary>
    protected override void Setup(RewardDialog.RewardDialogCollection collection)
    {
        if (Session.HasProfile && Session.Instance.Profile.Alliance != null)
        {
            base.Setup(collection);
            // Only the plain reward layout is used here, so the stat-boost and description-only
            // nodes are hidden.
            disableBehavior.enabled = false;
            GameObjectUtils.SetActiveIfExists(this.reward, true);
            GameObjectUtils.SetActiveIfExists(this.statBoost, false);
            GameObjectUtils.SetActiveIfExists(this.descOnly, false);
            Alliance alliance = Session.Instance.Profile.Alliance;
            string sourceId = collection.rewardCounts.First().baseRewardTO.sourceId;
            UserProfile profile = Session.Instance.Profile;
            AllianceProjects projects = profile.Alliance.Projects;
            // FindOrCreate returns a status object even when the project is not yet in the loaded
            // list, so template is read from a status that always exists.
            AllianceProjectStatus allianceProjectStatus = projects.FindOrCreateStateByTemplateId(sourceId);
            com.torvinex.wolf.config.AllianceProjectTemplate template = allianceProjectStatus.Template;
            if (allianceProjectStatus.Donations != null && allianceProjectStatus.Donations.Count > 0)
            {
                List<AllianceProjectDonationTO> sortedDonations = allianceProjectStatus.GetSortedDonations();
                // The top contributor is the first donation in sorted order whose clide still
                // matches an alliance member, so donations from players who left are skipped.
                // First() throws if no donation matches a current member.
                this.topContributor.UpdateDonation(1, template, sortedDonations.First((AllianceProjectDonationTO d) => alliance.Members.Find(d.clide) != null));
                // The player's rank is counted in the full sorted list, so donations from former
                // members still take positions.
                int myIndex = sortedDonations.FindIndex((AllianceProjectDonationTO d) => d.clide == profile.Clide);
                // When the player has not donated, the own-contribution row and the cooldown timer
                // are left as they were.
                if (myIndex != -1)
                {
                    AllianceProjectDonationTO myDonation = sortedDonations[myIndex];
                    // The rank is one-based: index 0 is shown as rank 1 and index 4 as rank 5.
                    this.myContribution.UpdateDonation(myIndex + 1, template, myDonation);
                    // The cooldown ends cooldownSeconds after the donation's cooldown timestamp: a
                    // timestamp T with 3600 seconds gives T plus one hour.
                    DateTime time = DateUtils.UnixTimeStampToDateTime(myDonation.cooldownTimestamp).AddSeconds((double)template.cooldownSeconds);
                    this.cooldownTimer.SetTargetTime(time);
                }
            }
            if (this.projectPortrait != null)
            {
                this.projectPortrait.SetTemplate(template);
            }
            if (this.titleLabel != null)
            {
                // The translated project name replaces [project] in the title text.
                this.titleLabel.text = Lang.Tran("alliance-project-contribution-title", new Dictionary<string, string>
                {
                    {
                        "project",
                        Lang.Tran(template.name, null)
                    }
                }, "You have contributed to the [project]");
            }
        }
        else
        {
            base.Close();
        }
    }

    /// <summary>
    /// Counts the outstanding load requests and calls onLoaded when the count falls back to zero.
    /// The profile's alliance is dereferenced without a check. The failure callbacks do nothing, so
    /// a request that fails does not lead to onLoaded.
    /// </summary>
    public override void Preload(Action onLoaded)
    {
        UserProfile userProfile = Session.Instance.Profile;
        int toLoad = 0;
        if (!userProfile.Alliance.Projects.Loaded)
        {
            // The counter is raised before the request is sent, so the decrement in the callback
            // is matched.
            toLoad++;
            comms.GetAllianceProjectsCommand.Request(userProfile.Alliance, delegate(com.torvinex.wolf.commands.WolfServiceResp resp)
            {
                if (--toLoad == 0)
                {
                    onLoaded();
                }
            }, delegate
            {
            });
        }
        if (!userProfile.Alliance.Members.Loaded)
        {
            toLoad++;
            comms.GetAllianceMembersCommand.Request(userProfile.Alliance, delegate(com.torvinex.wolf.commands.WolfServiceResp resp)
            {
                if (--toLoad == 0)
                {
                    onLoaded();
                }
            }, delegate
            {
            });
        }
        // Neither list needed loading, so the caller continues at once.
        if (toLoad == 0)
        {
            onLoaded();
        }
    }
}
