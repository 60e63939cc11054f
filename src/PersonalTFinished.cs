/*
 * A panel for a finished personal tournament. Start shows the player's final ordinal position and
 * sets the skip cost icon to premium currency. Update refreshes the time until the stage expires
 * and the skip price every frame. Skipping enqueues a pay-to-skip command and disables the button,
 * and the leaderboard button opens the tournament's leaderboard.
 */
using System;
using SA.Pooling;
using UnityEngine;


public class PersonalTFinished : MonoBehaviour
{
    [SerializeField]
    private UILabel      endingPosition;
    [SerializeField]
    private UILabel      timeToNext;
    [SerializeField]
    private ButtonSymbol skipButton;
    [SerializeField]
    private ResourceAmountSymbol skipCost;

    private PersonalTournamentStage Tournament;

    private void Start()
    {
        Tournament = Session.Instance.Contests.PersonalTournament;

        com.torvinex.wolf.model.PTProgressItemTO player = Tournament.FindPlayerProgress( Session.Instance.Profile.Clide );

        if( player != null )
        {
            // The position is the player's index in Progresses plus one, so index 2 is shown as
            // third.
            int index = ArrayUtils.IndexOf( Tournament.Progresses, player );

            PopulateUtil.Populate( endingPosition, Lang.Tran( "PT_LastResult", "position", StringUtils.AddOrdinalLoc( index + 1 ), null ) );
        }
        else
        {
            PopulateUtil.Populate( endingPosition, string.Empty );
        }

        if( skipCost )
        {
            skipCost.SetType( com.torvinex.wolf.config.ResourceType.Premium );
        }
    }

    private void Update()
    {
        TimeSpan ts = Tournament.GetTimeToExpire();
        if( timeToNext )
        {
            timeToNext.text = DateUtils.CreateFriendlyTimeSpanString( ts );
        }

        // Skip pricing only applies while time remains. At zero or past expiry the button is
        // disabled and the cost is reset to NA with amount 0.
        if( ts.TotalSeconds > 0 )
        {
            int cost = TimeCost.GetCostForTime( ts );

            if( skipButton )
            {
                // A zero cost from TimeCost switches the label to the free-skip wording.
                if( cost > 0 )
                {
                    skipButton.SetText( Lang.Tran( "button-skip" ), 0 );
                }
                else
                {
                    skipButton.SetText( Lang.Tran( "skip-for-free", "SKIP FOR FREE" ), 0 );
                }
            }

            if( skipCost )
            {
                skipCost.Set( com.torvinex.wolf.config.ResourceType.Premium, cost );
            }
        }
        else
        {
            if( skipButton)
            {
                skipButton.Disable();
            }

            if( skipCost )
            {
                skipCost.Set( com.torvinex.wolf.config.ResourceType.NA, 0 );
            }
        }
    }

    public void SkipClicked()
    {
        comms.PayToSkipContestCommand.TryAndEnqueue( Tournament.ContestTemplate );

        // The button is disabled right after enqueueing, so a second click cannot send another
        // skip command.
        if( skipButton )
        {
            skipButton.Disable();
        }
    }

    public void LeaderboardClicked()
    {
        Tournament.ShowLeaderboard();
    }
}
