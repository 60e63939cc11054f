/*
 * Fills the dialog shown when an elite-mode day is lost. It shows the day number from the stage's
 * current round, the start date through EliteModeWonStageDialog.PopulateDate, and the honor change
 * configured for that round's contest stage.
 */
using UnityEngine;

#pragma warning disable 0169

public class EliteModeLostStageDialog : BaseDialog
{
    [SerializeField]
    private UILabel dayLabel;

    [SerializeField]
    private UILabel dateLabel;

    [SerializeField]
    private UILabel shortDaysLabel;

    [SerializeField]
    private UILabel honorDiffLabel;

    public void Populate(EliteModeStage postStage)
    {
        // The current round itself is the failed day here, while the won dialog shows the previous
        // round.
        int dayIndex = postStage.CurrentRound;
        PopulateUtil.Populate(dayLabel, Lang.Tran("elite-day-failed", new System.Collections.Generic.Dictionary<string, string> {{"day", dayIndex.ToString()}}, "Day [day] Failed"));
        PopulateUtil.Populate(shortDaysLabel, Lang.Tran("elite-days-service", new System.Collections.Generic.Dictionary<string, string> {{"day", dayIndex.ToString()}}, "[day] Days Service"));
        EliteModeWonStageDialog.PopulateDate(dateLabel, postStage.StartTime);
        com.torvinex.wolf.config.ContestStage stage = postStage.GetContestStageFromRound(dayIndex);
        // With no contest stage for this round, the honor label keeps whatever text it had before.
        if (stage != null) {
            PopulateUtil.Populate(honorDiffLabel, stage.postHonourAdjust);
        }
    }
}
