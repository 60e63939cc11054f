/*
 * Shows the end-of-contest result for either a personal tournament or a kingdom league. Each
 * public setup method works out a zero-based position and whether the points reached the
 * template's minimum score, then passes both to the shared Setup. Setup fills the title, the
 * ordinal position, the victory text and the reward bars. The contest is kept so the leaderboard
 * button can open that contest's leaderboard later.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class ContestFinishedDialog : BaseDialog
{
    [SerializeField]
    private UILabel contestTitle;
    [SerializeField]
    private UILabel victorOrLostTitle;
    [SerializeField]
    private UILabel positionLabel;
    [SerializeField]
    private List<ResourceAmountSymbol> resourceBars;
    [SerializeField]
    private GameObject earnedHolder;

    private ContestStageBase contest;

    public void SetupPersonalTournament(PersonalTournamentStage tournament)
    {
        var progress = tournament.FindPlayerProgress(Session.Instance.Profile.Clide);

        // A player with no recorded progress gets a fresh entry built from their own profile, so
        // the rest of the method always has an item to read points from.
        if (progress == null)
            progress = new PTProgressItemTO() { player = Session.Instance.Profile.PopulateToTO() };

        var position = ArrayUtils.IndexOf(tournament.Progresses, progress);

        // A player not found in the list is placed just past the last ranked entry; with 20
        // progresses the index becomes 20, and the label reads the ordinal for 21.
        if (position < 0)
            position = tournament.Progresses.Length;

        var canWin = progress.points >= tournament.ContestTemplate.minScoreRequired;

        Setup(tournament, position, canWin);
    }

    public void SetupKingdomLeague(KingdomLeagueStage league)
    {
        // Stays -1 when the player has no alliance, so the label shows the ordinal of 0 and canWin
        // is false.
        int position = -1;

        if (Session.Instance.MyAlliance != null)
        {
            position = league.GetPositionIndex(Session.Instance.MyAlliance.Id);
        }

        var progress = Session.Instance.MyAlliance != null ? league.FindProgress(Session.Instance.MyAlliance.Id) : null;

        bool canWin = progress != null && progress.points >= league.ContestTemplate.minScoreRequired;

        Setup(league, position, canWin);
    }

    private void Setup(ContestStageBase contest, int positionIndex, bool canWin)
    {
        this.contest = contest;

        PopulateUtil.Populate(this.contestTitle, Lang.Tran(contest.ContestTemplate.name, null));

        // The position index is zero-based, so index 0 is shown as the first place ordinal.
        PopulateUtil.Populate(this.positionLabel, StringUtils.AddOrdinalLoc(positionIndex + 1));

        var rewards = contest.GetRewardsForPosition(positionIndex);

        var currencyRewards = new BaseReward[0];

        // Rewards are shown only when the minimum score was reached; otherwise the array stays
        // empty and every bar is hidden.
        if (canWin)
        {
            currencyRewards = ArrayUtils.FindAll(rewards, r => r is CurrencyReward);
        }

        // First place counts as an epic victory whether or not it has currency rewards. Any other
        // qualifying position counts as a victory only if at least one currency reward exists.
        if (canWin && positionIndex == 0)
        {
            // First place means epic victory
            PopulateUtil.Tran(this.victorOrLostTitle, "pt-end-epic-victory");
        }
        else if (canWin && currencyRewards.Length > 0)
        {
            PopulateUtil.Tran(this.victorOrLostTitle, "pt-end-victory");
        }
        else
        {
            PopulateUtil.Tran(this.victorOrLostTitle, "pt-end-failed");
        }

        bool hasOneVisibleBar = false;
        IEnumerator enumerator = currencyRewards.GetEnumerator();

        // Each bar that still exists takes the next currency reward, and destroyed bars are
        // skipped without using one up. With three bars and two rewards, the third bar is hidden.
        foreach (var cell in resourceBars)
        {
            if (!cell)
                continue;

            if (enumerator.MoveNext() && enumerator.Current is CurrencyReward)
            {
                hasOneVisibleBar = true;
                cell.SetCost(((CurrencyReward)enumerator.Current).resource);
            }
            else
            {
                cell.gameObject.SetActive(false);
            }
        }

        // The earned section is shown only when at least one bar received a reward.
        GameObjectUtils.SetActiveIfExists(earnedHolder, hasOneVisibleBar);
    }

    public void LeaderboardClicked()
    {
        if (contest != null)
        {
            contest.ShowLeaderboard();
        }
    }
}
