/*
 * Each frame, fills the elite-mode rewards tab with today's and tomorrow's honor and platinum
 * rewards, the time left today, and the state of the call-to-action button. While a contest is in
 * progress, "today" is the running stage. Otherwise it is the first in-progress stage of the next
 * available contest template. "Tomorrow" is the stage that follows it in the template, kept only
 * if it is also an in-progress stage. Start calls Update so the labels are filled at once rather
 * than on the first frame's Update.
 */
using System;
using UnityEngine;

#pragma warning disable 0169

public class EliteModeRewardsTab : MonoBehaviour
{
    [SerializeField]
    private UILabel todayHonorLbl;

    [SerializeField]
    private UILabel todayTimeLeftLbl;

    [SerializeField]
    private UILabel tomorrowHonorLbl;

    [SerializeField]
    private ButtonSymbol CtaButton;

    [SerializeField]
    private UILabel todayResourceWin;

    [SerializeField]
    private UILabel tomorrowResourceWin;

    private void Start()
    {
        Update();
    }

    private void Update()
    {
        if (Session.Exists) {
            com.torvinex.wolf.config.ContestTemplate template = null;
            com.torvinex.wolf.config.ContestStage curStage = null;

            EliteModeStage stage = Session.Instance.Contests.EliteMode;
            // While a contest runs, the template and stage come from the live stage. The countdown
            // label is cleared once the remaining time is zero or less.
            if (stage is EliteModeInProgress) {
                TimeSpan timeLeft = stage.GetTimeToExpire();
                if (timeLeft.TotalSeconds > 0)
                {
                    PopulateUtil.Populate(todayTimeLeftLbl, Lang.Tran("elite-time-remain", "time", DateUtils.CreateFriendlyTimeSpanString(stage.GetTimeToExpire()), "[time] REMAINS"));
                }
                else
                {
                    PopulateUtil.Populate(todayTimeLeftLbl, string.Empty);
                }

                template = stage.ContestTemplate;
                curStage = stage.StageTemplate;
            } else {
                PopulateUtil.Populate(todayTimeLeftLbl, string.Empty);
                // Outside a running contest, the preview uses the first ContestStageInProgress
                // stage of the next available template. If no template is found, there is no
                // current stage.
                template = Session.Instance.Contests.EliteMode.FindAvailableContest();
                if (template != null) {
                    curStage = ArrayUtils.Find(template.stages, s => s.type == com.torvinex.wolf.config.ContestStageType.ContestStageInProgress);
                }
            }

            com.torvinex.wolf.config.ContestStage nextStage = null;
            if (curStage != null) {
                // Example: with stages [A, B, C] and curStage B, curIndex is 1 and nextIndex is 2,
                // so C is tomorrow, but only if C is an in-progress stage. With curStage C,
                // nextIndex 3 equals Length, so tomorrow stays null.
                int curIndex = ArrayUtils.IndexOf(template.stages, curStage);
                int nextIndex = curIndex + 1;
                if (nextIndex < template.stages.Length) {
                    nextStage = template.stages[nextIndex];
                    if (nextStage.type != com.torvinex.wolf.config.ContestStageType.ContestStageInProgress) {
                        nextStage = null;
                    }
                }
            }
            // A null stage reads as "0" honor. Otherwise the stage's honor adjustment is formatted
            // with AddCommasToNumber.
            PopulateUtil.Populate(todayHonorLbl, curStage == null ? "0" : StringUtils.AddCommasToNumber(curStage.postHonourAdjust));
            PopulateUtil.Populate(tomorrowHonorLbl, nextStage == null ? "0" : StringUtils.AddCommasToNumber(nextStage.postHonourAdjust));
            populateWinnings(todayResourceWin, curStage);
            populateWinnings(tomorrowResourceWin, nextStage);

            // The button's text and enabled state both come from the stage, so they follow
            // whatever state the stage is in.
            if (CtaButton) {
                CtaButton.SetText(stage.GetContextualButtonText());
                CtaButton.Enabled = stage.ContextualButtonEnabled();
            }
        }
    }

    public void CtaButtonClicked()
    {
        // The click reads EliteMode from the session again instead of using a cached stage, so it
        // acts on the stage current at click time.
        Session.Instance.Contests.EliteMode.ContextualButtonClicked();
    }

    private void populateWinnings(UILabel resourceWin, com.torvinex.wolf.config.ContestStage stage)
    {
        // Only the first currency reward paying Platinum is shown. Any other rewards are ignored,
        // and a null stage or no match clears the label.
        com.torvinex.wolf.config.BaseReward rewards = stage == null ? null : ArrayUtils.Find(stage.stageSuccessfulRewards, reward => reward is com.torvinex.wolf.config.CurrencyReward && ((com.torvinex.wolf.config.CurrencyReward)reward).resource.type == com.torvinex.wolf.config.ResourceType.Platinum);
        if (rewards != null)
        {
            System.Collections.Generic.Dictionary<string, string> args = new System.Collections.Generic.Dictionary<string, string>();
            var currencyReward = rewards as com.torvinex.wolf.config.CurrencyReward;
            args.Add("Amount", currencyReward.resource.amount.ToString());
            // The reward's own message is the text key. The amount fills [Amount], and the third
            // argument is the default text.
            string message = Lang.Tran(rewards.message, args, "[Amount]x Rings");
            PopulateUtil.Populate(resourceWin, message);
        }
        else
        {
            PopulateUtil.Populate(resourceWin, string.Empty);
        }
    }
}
