/*
 * Each frame while a session exists, sets a countdown label to the time left until the elite-mode
 * stage expires.
 */
using UnityEngine;

public class EliteModePostPanel : MonoBehaviour
{

    [SerializeField]
    private UILabel timeLeftLabel;

    private void Update()
    {
        if (Session.Exists) {
            EliteModeStage stage = Session.Instance.Contests.EliteMode;
            PopulateUtil.Populate(timeLeftLabel, DateUtils.CreateFriendlyTimeSpanString(stage.GetTimeToExpire()));
        }
    }
}
