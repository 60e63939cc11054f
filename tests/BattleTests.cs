using System;
using System.IO;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles started as the game starts them (OfflineLogin's debug battle, a campaign battle from
/// the home world) and run through the engine's frame loop to their result.
/// </summary>
[Collection("Engine")]
public class BattleTests : IDisposable
{
    public BattleTests()
    {
        EngineLoop.Reset();
        EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "battle-tests-" + Guid.NewGuid().ToString("N"));
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }

    static BattleDirector Director()
    {
        return TileWorld.Primary != null ? TileWorld.Primary.BattleDirector : null;
    }

    static bool Finished()
    {
        return Director() != null && Director().Stage == BattleDirectorStage.Finished;
    }

    static PostBattleScreen ResultScreen()
    {
        return RootUI.Exists ? RootUI.Instance.GetCurrentDialog() as PostBattleScreen : null;
    }

    /// <summary>The mocked game at home, then the first campaign node played, up to the battle's
    /// start.</summary>
    static void StartCampaignBattle()
    {
        PlayerPrefs.SetString("OfflineMode", "1");
        Scenes.Start("Main");
        Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World, 60f), "home not reached");
        PlayerCampaignNode node = Session.Instance.Profile.Campaign.FindGroup("campaign-1", true).FindNode("campaign-1-1");
        comms.StartCampaignCommand.StartCoroutine(node);
        Assert.True(EngineLoop.RunUntil(() => Director() != null && TileWorld.Primary.Setup is CampaignWorldSetup
            && Director().Stage == BattleDirectorStage.Started, 60f), "the campaign battle did not start");
    }

    [Fact]
    public void OfflineLoginsDebugBattleRunsToItsResultScreen()
    {
        Scenes.Start("OfflineLogin");

        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null, 60f), "no result screen");
        Assert.True(Finished());
        Assert.True(TileWorld.Primary.Paused);
    }

    [Fact]
    public void ACampaignBattleStarts()
    {
        StartCampaignBattle();
    }
}
