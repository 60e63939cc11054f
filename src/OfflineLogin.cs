/*
 * Discards any existing session and initialises the app on start. With BattleSelf set, it sends a
 * fresh profile into a debug battle setup that has rewards and no intro. Otherwise it starts
 * mocked play.
 */
using System.Xml.Serialization;
using com.torvinex.asset;
using com.torvinex.combat;
using com.torvinex.debug;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using comms;
using UnityEngine;

public class OfflineLogin : MonoBehaviour
{
    public bool BattleSelf;

    private void Start()
    {
        if (Session.Exists) { Session.Instance.Destroy(); }
        App.EnsureInit();

        if (BattleSelf)
        {
            var profile = Session.Instance.InitUserProfile();
            var setup = AttackPlayerCommand.CreateDebugBattleSetup(profile, false);
            setup.PopulateRewardsForBattleZone();
            setup.BattleIntro = false;
            Session.Instance.Scenes.GoToWorldSetup(setup);
        }
        else
        {
            Session.Instance.StartPlayingMocked();
        }
    }
}
