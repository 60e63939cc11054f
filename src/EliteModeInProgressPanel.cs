/*
 * Shows progress during an active elite-mode run. Populate runs once from Start and fills the
 * honour progress text, the progress bar and the best streak, so those reflect the values at that
 * moment. Only the remaining-time label is refreshed each frame, by Update, and only while a
 * session exists.
 */
using com.torvinex.wolf.commands;
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class EliteModeInProgressPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel timeLeftLabel;
    [SerializeField]
    private UILabel honorProgressLabel;
    [SerializeField]
    private UILabel bestStreakLabel;
    [SerializeField]
    private UIProgressBar progressBar;

    private void Start()
    {
        this.Populate();
    }

    private void Populate()
    {
        var userProfile = Session.Instance.Profile;
        var eliteStage = userProfile.Contests.EliteMode;
        var honorProgress = userProfile.Resources.Get(ResourceType.Honour);
        // The bar measures honour gained above this global threshold, not from zero.
        var baseHonor = Config.Globals.eliteModeHonourThreshold;
        var requiredHonorTotal = eliteStage.GetRequiredHonor();

        string goalString = Lang.Tran("elite-progress", new Dictionary<string, string> { { "current", StringUtils.AddCommasToNumber(honorProgress) }, { "total", StringUtils.AddCommasToNumber(requiredHonorTotal) } }, "[current] / [total]");
        PopulateUtil.Populate(this.honorProgressLabel, goalString);

        if (this.progressBar)
        {
            // Shows how far the player has moved from the threshold towards the required total,
            // clamped to 0–1. With a threshold of 1000, a requirement of 3000 and 2000 honour
            // held, the bar sits at 0.5; any honour below 1000 shows an empty bar.
            this.progressBar.value = Mathf.Clamp((float)(honorProgress - baseHonor) / (requiredHonorTotal - baseHonor), 0.0f, 1.0f);
        }

        PopulateUtil.Populate(this.bestStreakLabel, Lang.Tran("elite-streak", "streak", eliteStage.BestStreak.ToString(), "Service Record [streak]"));

        // Fills the timer at once instead of waiting for the first frame's Update.
        Update();
    }

    private void Update()
    {
        if (Session.Exists)
        {
            var eliteStage = Session.Instance.Contests.EliteMode;
            TimeSpan inProgressTime = eliteStage.GetTimeToExpire();

            // After expiry the label is cleared instead of showing the day and time.
            if (inProgressTime.TotalSeconds > 0)
            {
                PopulateUtil.Populate(this.timeLeftLabel, Lang.Tran("elite-timeofday", new Dictionary<string, string> { { "day", StringUtils.AddCommasToNumber(eliteStage.CurrentRound) }, { "time", DateUtils.CreateFriendlyTimeSpanString(inProgressTime, string.Empty, useSeconds: false) } }, "[time] OF DAY [day] REMAINS"));
            }
            else
            {
                PopulateUtil.Populate(this.timeLeftLabel, string.Empty);
            }
        }
    }

    public void BattleClicked()
    {
        Session.Instance.Contests.EliteMode.ContextualButtonClicked();
    }
}
