/*
 * A dialog for the league's waiting stage that closes itself on any frame where the league is no
 * longer waiting. Closing marks the waiting stage as seen.
 */
using UnityEngine;


public class KingdomLeagueWaitingDialog : KingdomLeagueBaseDialog
{
    private KingdomLeagueWaiting waitingLeague;
    
    [SerializeField]
    private UILabel     foundLabel;

    protected override void Update()
    {
        base.Update();
            
        if( IsClosed )
        {
            return;
        }
            
        // On an auto-close this field has just become null, so Close marks nothing as seen in that
        // case.
        waitingLeague = Session.Instance.Contests.KingdomLeague as KingdomLeagueWaiting;
        
        if( waitingLeague == null )
        {
            Logger.InfoCh( "UI", "Auto closing KingdomLeagueWaitingDialog due to being on wrong stage." );
            Close();
        }
    }
    
    public override void Close()
    {
        if( waitingLeague != null )
        {
            waitingLeague.UserHaveSeen = true;
        }
        
        base.Close();
    }
}
