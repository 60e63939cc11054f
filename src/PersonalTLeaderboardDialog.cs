/*
 * A dialog that hands its leaderboard panel a personal tournament stage. If none was assigned, it
 * uses the session's current tournament.
 */
using UnityEngine;


public class PersonalTLeaderboardDialog : BaseDialog
{
    [SerializeField]
    private PersonalTLeaderboardPanel leaderboard;

    public PersonalTournamentStage Tournament;

    protected override void Start()
    {
        base.Start();
        if( Tournament == null )
        {
            Tournament = Session.Instance.Contests.PersonalTournament;
        }
        leaderboard.Init( Tournament );
    }
}
