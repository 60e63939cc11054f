/*
 * A panel that shows the player's alliance position in the league and a per-frame countdown to the
 * league stage's expiry.
 */
using UnityEngine;

public class KingdomLeaguePostPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel     positionLabel;
    [SerializeField]
    private UILabel     timeLeft;

    private void Start()
    {
        if( positionLabel )
        {
            KingdomLeagueStage kl = Session.Instance.Contests.KingdomLeague;
            // Without an alliance the index stays at -1, so the ordinal is built from 0.
            int positionIndex = -1;
            if( Session.Instance.MyAlliance != null )
            {
                positionIndex =  kl.GetPositionIndex( Session.Instance.MyAlliance.Id );
            }
            positionLabel.text = StringUtils.AddOrdinalLoc( positionIndex + 1 );
        }
    }

    private void Update()
    {
        PopulateUtil.Populate( timeLeft, DateUtils.CreateFriendlyTimeSpanString( Session.Instance.Contests.KingdomLeague.GetTimeToExpire() ) );
    }
}
