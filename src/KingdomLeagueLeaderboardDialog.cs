/*
 * A dialog that fills its required leaderboard panel with a Kingdom League stage. If no stage was
 * assigned before Start, it uses the session's current league.
 */
using UnityEngine;

[RequireComponent( typeof( KingdomLeagueLeaderboardPanel ) )]
public class KingdomLeagueLeaderboardDialog : BaseDialog
{
    public KingdomLeagueStage KingdomLeague;

    protected override void Start()
    {
        base.Start();

        if( KingdomLeague == null )
        {
            KingdomLeague = Session.Instance.Contests.KingdomLeague;
        }

        KingdomLeagueLeaderboardPanel panel = GetComponent< KingdomLeagueLeaderboardPanel >();

        if( panel )
        {
            panel.Populate( KingdomLeague );
        }
    }
}
