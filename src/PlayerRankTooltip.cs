/*
 * Fills a rank tooltip each time it is enabled. The learn-more button shows only when a tutorial
 * slide with the player_rank id exists, and the label gives the rank points left to the next
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerRankTooltip : MonoBehaviour
{
    private const string TUTORIAL_SLIDE_ID = "player_rank";

    public UILabel NextLevelLabel;
    public GameObject LearnMoreButton;

    private void OnEnable()
    {
        GameObjectUtils.SetActiveIfExists(LearnMoreButton, Config.Shared.GetTutorialSlideById(TUTORIAL_SLIDE_ID) != null);

        var curXP = 0;
        var nextXP = 0;

        if (Session.HasProfile)
        {
            Session.Instance.Profile.Info.GetCurrentAndNextXP(out curXP, out nextXP, true);

            var replace = new Dictionary<string, string>();
            // For example, current 40 and next 100 give 60, which replaces [xpReq] in the
            // translated text. Zero or less blanks the label, and with no profile the label is
            // left unchanged.
            var xpReq = nextXP - curXP;
            replace["xpReq"] = xpReq.ToString();

            if (NextLevelLabel != null)
            {
                if (xpReq > 0)
                {
                    NextLevelLabel.text = Lang.Tran("PlayerXPTooltipSub", replace, "[xpReq] RANK POINTS TO NEXT LEVEL");
                }
                else
                {
                    NextLevelLabel.text = string.Empty;
                }
            }
        }
    }

    public void OnButtonClick()
    {
        TutorialSlideDialog.ShowDialog(TUTORIAL_SLIDE_ID);
    }
}
