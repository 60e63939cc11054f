/*
 * A tab that fills the league leaderboard panel and shows a battle button only while the war stage
 * allows going to the war map. If a war map is already open, a click moves it to the player's
 * attackable node and closes the enclosing league dialog. Otherwise it loads the war map scene.
 */
using com.torvinex.wolf.config;
using UnityEngine;

[RequireComponent( typeof( KingdomLeagueLeaderboardPanel ) )]
public class KingdomLeagueLeaderboardTab : KingdomLeagueBaseTab
{
    [SerializeField]
    private ButtonSymbol        battleButton;

    protected override void Populate()
    {
        KingdomLeagueLeaderboardPanel panel = GetComponent< KingdomLeagueLeaderboardPanel >();

        if( panel )
        {
            panel.Populate( kingdomLeague );
        }

        if( battleButton )
        {
            battleButton.ResetOnClick( BattleButtonClicked );

            WarContestStage war = UserProfile.Current.Contests.War;

            battleButton.gameObject.SetActive( war.CanGoToWarMap() );
        }
    }

    private void BattleButtonClicked( ButtonSymbol btn )
    {
        if( WarMap.Current != null )
        {
            WarMap.Current.GoToPlayerAttackableNode();

            KingdomLeagueDialog dialog = GetComponentInParent< KingdomLeagueDialog >();
            if( dialog != null )
            {
                dialog.Close();
            }
        }
        else
        {
            WarContestStage war = UserProfile.Current.Contests.War;

            // The condition is checked again at click time because the war stage can change after
            // the tab was populated.
            if( war.CanGoToWarMap() )
            {
                Session.Instance.Scenes.GoToWarMap( 0 );
            }
        }
    }
}
