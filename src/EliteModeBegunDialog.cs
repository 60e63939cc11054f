/*
 * Announces the start of a new elite-mode day. Populate must be called first: it stores the stage
 * and fills the day number, the required and current honour, the platinum reward text and the
 * honour adjustment. From then on, Update refreshes the remaining-time label every frame.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;

public class EliteModeBegunDialog : BaseDialog
{
    [SerializeField]
    private UILabel dayLabel;
    [SerializeField]
    private UILabel timeLeftLabel;
    [SerializeField]
    private UILabel honorNeededLabel;
    [SerializeField]
    private UILabel honorNowLabel;
    [SerializeField]
    private UILabel honorDiffLabel;
    [SerializeField]
    private UILabel resourceWin;

    private EliteModeInProgress eliteStage = null;

    public void Populate(EliteModeInProgress eliteStage)
    {
        this.eliteStage = eliteStage;
        PopulateUtil.Populate(this.dayLabel, Lang.Tran("elite-day-begun", "day", this.eliteStage.CurrentRound.ToString(), "Day [day] Begins"));
        PopulateUtil.Populate(this.honorNeededLabel, this.eliteStage.GetRequiredHonor());
        PopulateUtil.Populate(this.honorNowLabel, Session.Instance.Profile.Resources.Get(ResourceType.Honour));

        // Only the first Platinum currency reward among the stage's success rewards is shown, and
        // its amount fills the [Amount] placeholder of that reward's own message.
        var firstReward = ArrayUtils.Find(eliteStage.StageTemplate.stageSuccessfulRewards, reward => reward is CurrencyReward && ((CurrencyReward)reward).resource.type == ResourceType.Platinum);

        if (firstReward != null)
        {
            var parms = new Dictionary<string, string>();
            var reward = firstReward as CurrencyReward;
            parms.Add("Amount", reward.resource.amount.ToString());
            var finalString = Lang.Tran(firstReward.message, parms, "[Amount]x rings");
            PopulateUtil.Populate(this.resourceWin, finalString);
        }
        else
        {
            // Without a platinum reward the label is cleared rather than left with its prefab
            // text.
            PopulateUtil.Populate(this.resourceWin, string.Empty);
        }

        PopulateUtil.Populate(this.honorDiffLabel, this.eliteStage.StageTemplate.postHonourAdjust);
    }

    protected override void Update()
    {
        base.Update();
        // Update does nothing until Populate has supplied a stage.
        if (this.eliteStage != null)
        {
            PopulateUtil.Populate(this.timeLeftLabel, this.eliteStage.GetTimeToExpire());

            var timespan = this.eliteStage.GetTimeToExpire();
            // Once the time runs out, the label keeps the raw TimeSpan value written just above
            // instead of the translated text.
            if (timespan.TotalSeconds > 0)
            {
                PopulateUtil.Populate(this.timeLeftLabel, Lang.Tran("elite-time-remain", "time", DateUtils.CreateFriendlyTimeSpanString(timespan, string.Empty, useSeconds: false), "[time] REMAINS"));
            }
        }
    }
}
