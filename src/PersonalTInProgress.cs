/*
 * A panel for a running personal tournament. Start fills in the scoring info and remaining fights,
 * initializes the leaderboard, and subscribes to the tournament's Changed event so the leaderboard
 * refreshes. Update keeps the expiry countdown current. OnDestroy removes the subscription, and
 * Battle Now starts a PvP opponent search.
 */
using System;
using UnityEngine;

public class PersonalTInProgress : MonoBehaviour
{
    [SerializeField]
    private UILabel     TimeLabel;
    [SerializeField]
    private UILabel     infoLabel;
    [SerializeField]
    private UILabel     stonesLeft;
    [SerializeField]
    private PersonalTLeaderboardPanel leaderboard;

    private PersonalTournamentStage Tournament;

    private void Start()
    {
        Tournament = Session.Instance.Contests.PersonalTournament;
        
        // Every step depends on the tournament, so a null one leaves the panel unfilled and
        // unsubscribed.
        if( Tournament != null )
        {
            PopulateUtil.Populate( infoLabel, Lang.Tran( "PT_ProgressInfo", "count", Tournament.Confg.fightsForScoring.ToString(), null ) );

            com.torvinex.wolf.model.PTProgressItemTO player = Tournament.FindPlayerProgress(Session.Instance.Profile.Clide);
        
            if( stonesLeft )
            {
                // Without a progress entry the label reads "0"; otherwise the count gets an x
                // prefix, so 3 fights shows "x3".
                stonesLeft.text = player == null ? "0" : "x" + player.fightsRemaining;
            }
        
            Tournament.Changed += HandleStateChanged;
        
            leaderboard.Init( Tournament );

            Analytics.TrackEvent("app.view", "app_funnel_page", "personalTournamentInprogress");
        }
    }

    private void Update()
    {
        if( Tournament != null )
        {
            TimeSpan ts = Tournament.GetTimeToExpire();
            if( TimeLabel )
            {
                TimeLabel.text = DateUtils.CreateFriendlyTimeSpanString( ts );
            }
        }
    }

    private void OnDestroy()
    {
        if( Tournament != null )
        {
            Tournament.Changed -= HandleStateChanged;
        }
    }

    private void HandleStateChanged()
    {
        leaderboard.Refresh();
    }

    public void BattleNowClicked()
    {
        comms.FindPlayerToAttackPvPCommand.StartCoroutine( null );
    }
}
