/*
 * Dialog shown while the player's alliance has no kingdom league contest. It shows member
 * availability and an enroll button. When enrolling is not allowed, that button is swapped for a
 * disabled one showing the error message. Each frame, Update switches to the waiting dialog once
 * the stage becomes KingdomLeagueWaiting, and closes for any stage other than KingdomLeagueNone.
 * Clicking enroll starts the contest and re-checks the buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0169

public class KingdomLeagueInactiveDialog : KingdomLeagueBaseDialog
{
    [SerializeField]
    private ButtonSymbol ctaButton;

    [SerializeField]
    private ButtonSymbol disabledButton;

    [SerializeField]
    protected UILabel membersLbl;

    protected override void Start()
    {
        base.Start();

        UpdateCTAButton();

        if (ctaButton)
        {
            // @note that this needs to reset the action- otherwise, it adds a duplicate when re-entering
            ctaButton.ResetOnClick(OnButtonClicked);
        }

        // Counts are shown only once the member list is loaded. Until then the label is emptied
        // rather than showing partial numbers.
        if (membersLbl)
        {
            Alliance myAlliance = UserProfile.Current.Alliance;

            if (myAlliance != null && myAlliance.Members.Loaded)
            {
                membersLbl.text = Lang.Tran("alliance-members-available", new Dictionary<string, string> {
                    {"count", StringUtils.AddCommasToNumber(myAlliance.Members.Count)},
                    {"total", StringUtils.AddCommasToNumber(myAlliance.Members.GetMaxMemberCount(), 0)}
                }, "[count]/[total] MEMBERS AVAILABLE");
            }
            else
            {
                membersLbl.text = string.Empty;
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // base.Update may already have closed the dialog because the alliance is gone, so the
        // stage checks stop here.
        if (IsClosed)
        {
            return;
        }

        KingdomLeagueStage stage = Session.Instance.Contests.KingdomLeague;
        // On reaching the waiting stage, the stage's own main dialog opens before this one closes.
        if (stage is KingdomLeagueWaiting)
        {
            Logger.InfoCh("UI", "KingdomLeagueInactiveDialog: Auto switing to waiting dialog.");
            stage.ShowMainDialog();
            Close();
        }
        else if (!(stage is KingdomLeagueNone))
        {
            Logger.InfoCh("UI", "Auto closing KingdomLeagueInactiveDialog due to being on wrong stage.");
            Close();
        }
    }

    private void UpdateCTAButton() {
        if (ctaButton) {
            string errorMsg;
            // One CheckCanEnroll result decides which button is shown and the text of the disabled
            // one.
            bool checkResult = UserProfile.Current.Contests.KingdomLeague.CheckCanEnroll(out errorMsg);

            ctaButton.gameObject.SetActive(checkResult);
            ctaButton.Enabled = checkResult;

            if (disabledButton) {
                disabledButton.gameObject.SetActive(!checkResult);
                disabledButton.enabled = !checkResult;

                if (!checkResult) {
                    disabledButton.SetText(errorMsg);
                }
            }
        }
    }

    private void OnButtonClicked(ButtonSymbol button)
    {
        Alliance myAlliance = UserProfile.Current.Alliance;

        // Without an alliance the click does nothing.
        if (myAlliance == null)
        {
            return;
        }

        UserProfile.Current.Contests.KingdomLeague.StartContest();

        // The buttons are refreshed straight after starting, so they follow the new CheckCanEnroll
        // result.
        UpdateCTAButton();
    }

    //GVO-4986: Need these handlers because CTA button is a symbol & assigning the action/dialog directly to the symbol doesn't work
    public void OnMoreInfoClicked()
    {
        LeagueLevelsDialog.Show();
    }
}
