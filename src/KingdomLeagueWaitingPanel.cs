/*
 * Each frame, once a session exists, shows the league's GetTimeSince span as friendly text.
 */
using UnityEngine;

public class KingdomLeagueWaitingPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel     timeLeft;

    private void Update()
    {
        if( timeLeft && Session.Exists )
        {
            timeLeft.text = DateUtils.CreateFriendlyTimeSpanString( Session.Instance.Contests.KingdomLeague.GetTimeSince() );
        }
    }
}
