/*
 * Fills the dialog shown when an elite-mode day is won: the completed day's number, the contest's
 * start date, the honor for that day's stage and its platinum reward. PopulateDate is static and
 * is shared with the lost-day dialog. It converts server time to local time and writes it as a
 * long date in the current culture.
 */
using System;
using UnityEngine;

#pragma warning disable 0169

public class EliteModeWonStageDialog : BaseDialog
{
    [SerializeField]
    private UILabel dayLabel;

    [SerializeField]
    private UILabel dateLabel;

    [SerializeField]
    private UILabel honorLabel;

    [SerializeField]
    private UILabel honorDiffLabel;

    [SerializeField]
    private UILabel resourceWin;

    public void Populate(EliteModeStage newStage)
    {
        // The round has already advanced, so the finished day is the previous round, clamped to at
        // least 1. For example, CurrentRound 4 gives day 3, and CurrentRound 1 gives day 1.
        int dayIndex = Mathf.Max(1, newStage.CurrentRound - 1);
        PopulateUtil.Populate(dayLabel, Lang.Tran("elite-day-complete", new System.Collections.Generic.Dictionary<string, string> {{"day", dayIndex.ToString()}}, "Day [day] Complete"));
        PopulateDate(dateLabel, newStage.StartTime);
        var stage = newStage.GetContestStageFromRound(dayIndex);
        if (stage != null)
        {
            // The honor label and the honor-difference label both show the same stage adjustment.
            PopulateUtil.Populate(honorLabel, stage.postHonourAdjust);
            PopulateUtil.Populate(honorDiffLabel, stage.postHonourAdjust);
        }
        // Only the first Platinum currency reward is shown. With no stage or no such reward, the
        // label is cleared.
        com.torvinex.wolf.config.BaseReward rewards = stage == null ? null : ArrayUtils.Find(stage.stageSuccessfulRewards, reward => reward is com.torvinex.wolf.config.CurrencyReward && ((com.torvinex.wolf.config.CurrencyReward)reward).resource.type == com.torvinex.wolf.config.ResourceType.Platinum);
        if (rewards != null)
        {
            System.Collections.Generic.Dictionary<string, string> args = new System.Collections.Generic.Dictionary<string, string>();
            var reward = rewards as com.torvinex.wolf.config.CurrencyReward;
            args.Add("Amount", reward.resource.amount.ToString());
            string message = Lang.Tran(rewards.message, args, "[Amount]x rings");
            PopulateUtil.Populate(resourceWin, message);
        }
        else
        {
            PopulateUtil.Populate(resourceWin, string.Empty);
        }
    }

    public static void PopulateDate(UILabel lbl, System.DateTime time)
    {
        System.DateTime correctTime = ServerTime.Instance.ServerToLocalTime(time);
        // "D" is the culture's long date pattern, with no time of day.
        string prettyString = correctTime.ToString("D", System.Globalization.CultureInfo.CurrentCulture);
        PopulateUtil.Populate(lbl, prettyString);
    }
}
