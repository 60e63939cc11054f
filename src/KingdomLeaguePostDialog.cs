/*
 * A dialog for the league's post stage. Start fills in the alliance's final position and win count
 * and wires the results button to the leaderboard. Update refreshes the cooldown countdown every
 * frame. The dialog closes itself when the player has no alliance, or as soon as the league leaves
 * the post stage.
 */
using UnityEngine;

public class KingdomLeaguePostDialog : KingdomLeagueBaseDialog
{
    [SerializeField]
    private UILabel     timeleftLabel;
    [SerializeField]
    private UILabel     positionLabel;
    [SerializeField]
    private UILabel     winsLabel;
    [SerializeField]
    private ButtonSymbol resultsButton;

    protected override void Start()
    {
        base.Start();
        
        Alliance myAlliance = Session.Instance.MyAlliance;
        
        if( myAlliance == null )
        {
            Close();
            return;
        }
        
        KingdomLeagueStage kl = Session.Instance.Contests.KingdomLeague;
        
        if( positionLabel )
        {
            int positionIndex = -1;
            positionIndex = kl.GetPositionIndex( myAlliance.Id );
            // The index is zero-based, so index 0 is shown as the ordinal of 1.
            positionLabel.text = StringUtils.AddOrdinalLoc( positionIndex + 1 );
        }
        
        if( winsLabel )
        {
            com.torvinex.wolf.model.KLProgressItemTO progress = kl.FindProgress( myAlliance.Id );
            
            // If the alliance has no progress entry, the label is left blank instead of showing a
            // win count.
            if( progress != null )
            {
                 winsLabel.text = Lang.Tran( "league-wins", "wins", StringUtils.AddCommasToNumber(progress.wins), "[wins] WINS!" );   
            }
            else
            {
                winsLabel.text = string.Empty;
            }
        }

        if( resultsButton )
        {
            resultsButton.ResetOnClick( ResultClicked );
        }
    }

    private void ResultClicked( ButtonSymbol btn )
    {
        Session.Instance.Contests.KingdomLeague.ShowLeaderboard();
    }

    protected override void Update()
    {
        base.Update();
            
        // Once closed, the stage check is skipped, so Close is not called again on later frames.
        if( IsClosed )
        {
            return;
        }
            
        KingdomLeagueStage kl = Session.Instance.Contests.KingdomLeague;
        
        if( !( kl is KingdomLeaguePost) )
        {
            Logger.InfoCh( "UI", "Auto closing KingdomLeaguePostDialog due to being on wrong stage." );
            Close();
            return;
        }

        // This runs every frame, so the cooldown text tracks the stage's remaining time.
        PopulateUtil.Populate( timeleftLabel, Lang.Tran("league-cooldown", "time", DateUtils.CreateFriendlyTimeSpanString( kl.GetTimeToExpire() ), "[time] COOLDOWN" ) );
    }
}
