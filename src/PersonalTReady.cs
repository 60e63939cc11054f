/*
 * An enroll panel whose join button shows whether a personal tournament can start. The button
 * state is recomputed each time the panel is enabled and again after a join.
 */
using UnityEngine;


public class PersonalTReady : MonoBehaviour
{
    [SerializeField]
    private ButtonSymbol JoinButton;

    private void OnEnable ()
    {
        UpdateJoinButton();
        Analytics.TrackEvent("app.view", "app_funnel_page", "personalTournamentEnroll");
    }
    
    private void UpdateJoinButton()
    {
        if( JoinButton )
        {
            PersonalTournamentStage stage = Session.Instance.Contests.PersonalTournament;

            if( stage.CanStartContest() )
            {
                com.torvinex.wolf.config.ContestTemplate ct = stage.FindAvailableContest();
                
                // A missing template still enables the button. A template whose enroll
                // requirements fail keeps the button clickable but drawn in its disabled state.
                if( ct == null || Requirements.Eval( ct.enrollRequirements ) )
                {
                    JoinButton.Enable();
                }
                else
                {
                    JoinButton.EnableUsingDisabledState();
                }
            }
            else
            {
                // When no contest can start, the button is switched off entirely.
                JoinButton.Enabled = false;
            }
        }
    }

    public void JoinClicked()
    {
        Session.Instance.Contests.PersonalTournament.StartContest();
        UpdateJoinButton();
    }
}
