using System;
using System.IO;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using GameServerStandIn;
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
    static void StartCampaignBattle(Action atHome = null)
    {
        PlayerPrefs.SetString("OfflineMode", "1");
        Scenes.Start("Main");
        Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World, 60f), "home not reached");
        // The player has chosen a faction, and has its seeded troops.
        Session.Instance.Profile.Faction.SetFaction(Config.Shared.GetFactionConfigById("red"));
        Session.Instance.Profile.Troops.EnsureDefaultTroops();
        atHome?.Invoke();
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

    /// <summary>What a battle came to: who won, the destruction done, and every entity's health.</summary>
    static string Result(TileWorld world)
    {
        float health = 0;
        int alive = 0;
        world.Entities.ForEachEntity(e => { health += e.Status.Health; alive += e.Status.Alive ? 1 : 0; return true; });
        return world.BattleDirector.AttackerWon + " " + world.BattleDirector.DestructionDone + " " + alive + " " + Mathf.Round(health);
    }

    /// <summary>The campaign battle with the trooper deployed through its button beside the
    /// outpost, run to its result screen.</summary>
    static string CampaignBattleResult()
    {
        StartCampaignBattle();
        DeployTroopButton trooper = ((Component)WorldView.Current.HudUi).GetComponentsInChildren<DeployTroopButton>(true)
            .Single(b => b.TroopTemplate != null && b.TroopTemplate.id == "trooper-1");
        Assert.True(trooper.TryDeploy(new Vector2(22, 33), false));
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.OffensiveOwner.TroopCount == 1, 30f), "the trooper did not land");
        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null, 400f), "the campaign battle gave no result");
        Assert.True(Finished());
        return Result(TileWorld.Primary);
    }

    [Fact]
    public void ACampaignBattleRunsToTheSameResultForTheSameInputsAndItsReplayReproducesIt()
    {
        string first = CampaignBattleResult();
        TileWorld battle = TileWorld.Primary;
        Assert.NotNull(battle.FindComponent<InputRecorder>());

        EngineLoop.RunFrames(2);
        ResultScreen().ReplayClicked();
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary != battle && TileWorld.Primary.Setup is ReplayWorldSetup && Finished(), 400f), "the replay did not finish");
        Assert.Equal(first, Result(TileWorld.Primary));

        EngineLoop.Reset();
        EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "battle-tests-" + Guid.NewGuid().ToString("N"));
        Assert.Equal(first, CampaignBattleResult());
    }

    /// <summary>Continue after a campaign battle in which a troop was deployed and a building fell:
    /// the troop's XP is played, then a tap ends it and the player is home.</summary>
    [Fact]
    public void ContinueAfterABattleWithTroopsShowsTheXPEarnedThenGoesHome()
    {
        // The trooper is 10 XP short of level 2, the last before its workshop stage, and level 2's
        // gold is there (the player plays once home has loaded, so the queues at home later run).
        StartCampaignBattle(() =>
        {
            Assert.True(EngineLoop.RunUntil(() => !Session.Instance.Scenes.TravellingOrTransitioning, 30f));
            Session.Instance.Profile.Troops.AddExperience("trooper-1", 90);
            Session.Instance.Profile.Resources.Add(ResourceType.Gold, 120);
        });
        Assert.True(((Component)WorldView.Current.HudUi).GetComponentsInChildren<DeployTroopButton>(true)
            .First(b => b.TroopTemplate != null && b.TroopTemplate.id == "trooper-1").TryDeploy(new Vector2(22, 33), false));
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.OffensiveOwner.TroopCount == 1, 30f), "the trooper did not land");
        // The gold mine falls (as to the troops' blows; the cannon outlasts a lone trooper).
        TileWorld.Primary.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.id == "goldmine-1").Status.SetHealth(0f);
        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null, 400f), "the campaign battle gave no result");
        int xp = Director().Setup.PopulateToBattleResult(TileWorld.Primary).troopsExperienceEarned.Single().xpEarned;

        EngineLoop.RunFrames(2);
        UICamera.Click(ResultScreen().transform.Find("Continue").gameObject);
        PostBattleXPDialog dialog = null;
        Assert.True(EngineLoop.RunUntil(() => (dialog = Shown<PostBattleXPDialog>()) != null
            && dialog.transform.Find("XPRecieved").GetComponent<UILabel>().text == "+" + xp + " Experience Recieved", 30f), "no XP shown");
        // The troop's XP plays once its model idles; a tap then ends the sequence, well before
        // the dialog would end it itself (4 s).
        Assert.True(EngineLoop.RunUntil(() => dialog.GetComponentInChildren<PostBattleTroopXPGain>().Troop3DContainer != null, 30f), "no troop's XP played");
        XPPanel max = dialog.transform.Find("TroopXP/MaxReached").GetComponent<XPPanel>();
        Assert.True(EngineLoop.RunUntil(() => max.gameObject.activeSelf, 10f), "the XP did not reach level 2");
        Assert.Equal("2", max.transform.Find("Level").GetComponent<UILabel>().text);
        Assert.True(EngineLoop.RunUntil(() => { Input.Tap(Vector3.zero); return !dialog; }, 1f), "the tap did not end it");
        Assert.True(EngineLoop.RunUntil(() => WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World, 60f), "not home");
        // At home the trooper levels up and the workshop is offered for its next stage.
        WorkshopPrompt prompt = null;
        Assert.True(EngineLoop.RunUntil(() => (prompt = Shown<WorkshopPrompt>()) != null, 30f), "no workshop prompt");
        Assert.Equal("trooper-2", Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId("trooper").troopId);
        Assert.Equal("Trooper is ready to get a new weapon at the Weapons Lab!", prompt.transform.Find("Description").GetComponent<UILabel>().text);
    }

    [Fact]
    public void DeployingOutsideTheDeployableAreaIsRefused()
    {
        StartCampaignBattle();
        DeployTroopButton trooper = ((Component)WorldView.Current.HudUi).GetComponentsInChildren<DeployTroopButton>(true)
            .Single(b => b.TroopTemplate != null && b.TroopTemplate.id == "trooper-1");

        Assert.False(trooper.TryDeploy(new Vector2(22, 22), false)); // on the castle
        Assert.False(trooper.TryDeploy(new Vector2(-3, 5), false)); // off the map
        EngineLoop.RunFrames(30);
        Assert.Equal(0, TileWorld.Primary.OffensiveOwner.TroopCount);
        Assert.True(trooper.CanDeploy());
    }

    [Fact]
    public void ARetreatEndsTheBattle()
    {
        StartCampaignBattle();

        ((BaseBattleHud)WorldView.Current.HudUi).RetreatBattle();

        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null, 10f), "no result after the retreat");
        Assert.True(Finished() && Director().UserRetreated && !Director().UserWon);
    }

    static T Shown<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
    }

    /// <summary>A raid from the battle zone: the troops picked in the troop select dialog, a rival's
    /// base found by the server, the trooper deployed and the battle run to its result, which the
    /// server keeps in both players' logs.</summary>
    static void Raid(GameServer server)
    {
        PlayerPrefs.SetInt("OfflineMode", 0);
        server.Start(0);
        AppConfig.Selected().networkConfig.port = server.Port;
        server.HandleFor("rival", new WolfServiceReq { sync = new ReqSync() });
        Scenes.Start("Main");
        Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
            && !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "home not reached");
        NewPlayer.Name();
        // A news story may pop up over the home base; the player closes it.
        for (int i = 0; i < 30; i++)
        {
            foreach (SABaseDialog popup in UnityEngine.Object.FindObjectsOfType<SABaseDialog>()) popup.Close();
            EngineLoop.RunFrames(1);
        }
        Session.Instance.Profile.Resources.Add(ResourceType.Stones, 1);
        Session.Instance.Profile.Troops.ApplyUnlockTroop(new TroopLevelTO { troopId = "gunner-1", techniqueLevel = 1 });

        UICamera.Click(((Component)WorldView.Current.HudUi).GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Battle").gameObject);
        BattleSelectDialog menu = null;
        Assert.True(EngineLoop.RunUntil(() => (menu = Shown<BattleSelectDialog>()) != null, 10f), "no battle menu");
        UICamera.Click(menu.transform.Find("Zones").gameObject);
        BattleZoneItem zone = null;
        Assert.True(EngineLoop.RunUntil(() => (zone = Shown<BattleZoneItem>()) != null, 10f), "no battle zone");
        UICamera.Click(zone.transform.Find("Battle").gameObject);
        BattleSetupTroopSelector selector = null;
        Assert.True(EngineLoop.RunUntil(() => (selector = Shown<BattleSetupTroopSelector>()) != null, 10f), "no troop select dialog");
        Assert.True(EngineLoop.RunUntil(() => selector.GetComponentsInChildren<ShuttleTroopSlot>().Length > 0, 10f), "no shuttle slots");
        // The shuttle takes the trooper and the gunner, dropped into its slots.
        ShuttleWidget shuttle = selector.GetComponentInChildren<ShuttleWidget>();
        shuttle.TroopSlots[0].TroopDropped(Config.Shared.GetTroopById("trooper-1"), true);
        shuttle.TroopSlots[1].TroopDropped(Config.Shared.GetTroopById("gunner-1"), true);
        UICamera.Click(selector.transform.Find("Battle").gameObject);
        Assert.True(selector.IsClosed && selector.Confirmed, "the troops were not confirmed");
        // The versus screen covers the search, then names the rival.
        UILabel rivalName = null;
        Assert.True(EngineLoop.RunUntil(() => Shown<PreBattleScreen>() != null && (rivalName = Shown<PreBattleScreen>().transform.Find("PlayerBar/Name").GetComponent<UILabel>()).gameObject.activeInHierarchy, 30f), "no versus screen");
        Assert.True(EngineLoop.RunUntil(() => Director() != null && TileWorld.Primary.Setup is PVPWorldSetup
            && Director().Stage == BattleDirectorStage.Started, 60f), "the raid did not start");
        Assert.Equal("rival", TileWorld.Primary.Setup.Defender.Clide);
        Assert.Equal(TileWorld.Primary.Setup.Defender.Name, rivalName.text);

        DeployTroopButton trooper = ((Component)WorldView.Current.HudUi).GetComponentsInChildren<DeployTroopButton>(true)
            .First(b => b.TroopTemplate != null && b.TroopTemplate.id == "trooper-1");
        Assert.True(trooper.TryDeploy(new Vector2(22, 33), false));
        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null && Director().SaveState == BattleSaveState.Saved, 400f), "the raid gave no result");
    }

    [Fact]
    public void ARaidOnARivalsBaseIsKeptInBothBattleLogs()
    {
        using (var server = new GameServer())
        {
            Raid(server);
            string clide = Session.Instance.Profile.Clide;
            RespSync rival = server.HandleFor("rival", new WolfServiceReq { sync = new ReqSync() }).respSync;
            Assert.Equal(clide, rival.recentDefences.Single().attackerClide);
            Assert.Equal(Director().AttackerWon, rival.recentDefences[0].attackerWon);
            Assert.Equal(rival.recentDefences[0].battleId, Session.Instance.Profile.Records.RecentAttacks.Single().battleId);
        }
    }

    [Fact]
    public void TheBattleLogListsTheRaidAndItsReplayFromTheServerReproducesIt()
    {
        using (var server = new GameServer())
        {
            Raid(server);
            string raid = Result(TileWorld.Primary);
            string rival = TileWorld.Primary.Setup.Defender.Name;
            ResultScreen().HomeClicked();
            // The won raid's XP is shown first, then the way home goes on.
            Assert.True(EngineLoop.RunUntil(() => Shown<PostBattleXPDialog>() == null && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
                && !Session.Instance.Scenes.TravellingOrTransitioning && WorldView.Current.HudUi is CanvasHud, 60f), "not home again");
            // The XP won offers the trooper's upgrade at home; the player declines it.
            Assert.True(EngineLoop.RunUntil(() => RootUI.Instance.GetCurrentDialog() is BasicDialog, 10f), "no upgrade offered");
            RootUI.Instance.CloseAllDialogs();
            EngineLoop.RunFrames(5);

            UICamera.Click(((Component)WorldView.Current.HudUi).GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "BattleLog").gameObject);
            BattleLogDialog log = null;
            Assert.True(EngineLoop.RunUntil(() => (log = Shown<BattleLogDialog>()) != null && Shown<BattleLogItem>() != null, 10f), "no battle log");
            Assert.Equal(rival, log.Detail.EnemyNameLabel.text);
            // The detail shows the troops deployed, and no loot (the server keeps no stock for the rival's base).
            Assert.False(log.Detail.transform.Find("Stolen/Resource0").gameObject.activeSelf);
            Assert.Equal(new[] { "trooper-1" }, log.Detail.transform.Find("Troops/Grid").GetComponentsInChildren<PortraitPanelSymbol>().Select(p => p.name));
            UICamera.Click(log.Tabs.GetTab(1).gameObject);
            Assert.True(log.noRecentAttacks.gameObject.activeInHierarchy, "the player has no defences");
            UICamera.Click(log.Tabs.GetTab(0).gameObject);

            UICamera.Click(log.Detail.transform.Find("Revenge/Button").gameObject);
            Assert.NotNull(Shown<BasicDialog>());
            Shown<BasicDialog>().Close();

            UICamera.Click(log.Detail.transform.Find("Replay/Button").gameObject);
            Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.Setup is ReplayWorldSetup && WorldView.Current.HudUi is ReplayHud && Finished(), 400f), "the replay did not finish");
            Assert.Equal(raid, Result(TileWorld.Primary));
            Assert.EndsWith(" VS " + rival, ((Component)WorldView.Current.HudUi).transform.Find("Players").GetComponent<UILabel>().text);
        }
    }

    [Fact]
    public void ATroopsTechniqueIsPickedOverItsTargetOrByTappingTheTroopAndCastWithTheManaWon()
    {
        StartCampaignBattle();
        Component hud = (Component)WorldView.Current.HudUi;
        Assert.True(hud.GetComponentsInChildren<DeployTroopButton>(true).First(b => b.TroopTemplate != null && b.TroopTemplate.id == "trooper-1").TryDeploy(new Vector2(33, 20), false));
        DeployTechniqueButton charge = hud.GetComponentsInChildren<DeployTechniqueButton>(true).Single(b => b.TroopTemplate != null && b.TroopTemplate.id == "trooper-1");
        // The trooper's button shows over its target once it is on the field, but the charge
        // waits for mana.
        Assert.True(EngineLoop.RunUntil(() => charge.TargetButton.gameObject.activeInHierarchy, 30f), "no technique button over the trooper's target");
        Assert.False(charge.CanDoAbility());
        TileWorld.Primary.AttackerState.AddMana(10); // as a fallen building's
        EngineLoop.RunFrames(1);
        // Held, the button over the target shows the charge's tip; let go, it hides it.
        TechniqueInfoTip tip = hud.transform.Find("TechniqueTip").GetComponent<TechniqueInfoTip>();
        UICamera.Notify(charge.TargetButton.gameObject, "OnPress", true);
        Assert.True(tip.InternalTooltipHolder.activeInHierarchy && tip.InternalNameLabel.text != "", "no tip while held");
        UICamera.Notify(charge.TargetButton.gameObject, "OnPress", false);
        Assert.False(tip.InternalTooltipHolder.activeInHierarchy);

        UICamera.Click(charge.TargetButton.gameObject);
        Assert.True(charge.Selected, "the charge was not picked");

        // A tap on the trooper picks it for its technique; a tap on the field then casts it.
        TileEntity trooper = charge.TroopEntity;
        TileWorld.Primary.Paused = true; // the world holds still while the trooper is tapped
        Vector3 at = trooper.CenterPosition;
        Input.Tap(WorldView.Current.Camera.theCamera.WorldToScreenPoint(new Vector3(at.x, WorldView.GROUND_OFFSET, at.y)));
        EngineLoop.RunFrames(3);
        Assert.Same(trooper, ((Component)WorldView.Current.HudUi).GetComponent<TechniqueTapController>().GetSelectedTroop());
        TileWorld.Primary.Paused = false;
        Input.Tap(Vector3.zero);
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.AttackerState.Mana == 0, 5f), "the charge spent no mana");
        Assert.False(charge.TargetButton.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ABoostIsCastOnTheFieldOnceAndTakenFromThePlayersBoosts()
    {
        StartCampaignBattle(() => Session.Instance.Profile.Boosts.AddBoost("boost-rage")); // as a chest's prize
        DeployBoostButton boost = ((Component)WorldView.Current.HudUi).GetComponentInChildren<DeployBoostButton>();
        TileEntity storage = TileWorld.Primary.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.id == "storage-1");
        float health = storage.Status.Health;

        UICamera.Click(boost.gameObject);
        Assert.True(boost.Selected, "the boost was not picked");
        Assert.True(boost.TryDeploy(new Vector2(28, 24), false)); // the tap on the storage
        Assert.True(EngineLoop.RunUntil(() => storage.Status.Health < health, 5f), "the boost did no harm");
        Assert.Empty(Session.Instance.Profile.Boosts.GetOwnedBoosts());
        Assert.False(boost.TryDeploy(new Vector2(16, 24), false));
    }

    /// <summary>Whether the battle in view (not one a test before left behind) has started.</summary>
    static bool ShownBattleStarted()
    {
        return WorldView.Current != null && WorldView.Current.World == TileWorld.Primary && Director() != null && Director().Stage == BattleDirectorStage.Started;
    }

    /// <summary>OfflineLogin's debug battle, on the player's own base, up to its start.</summary>
    static void StartDebugBattle()
    {
        Scenes.Start("OfflineLogin");
        Assert.True(EngineLoop.RunUntil(ShownBattleStarted, 60f), "the debug battle did not start");
    }

    /// <summary>A tap on the field at the tile position (x, y).</summary>
    static void TapField(float x, float y)
    {
        Input.Tap(WorldView.Current.Camera.theCamera.WorldToScreenPoint(new Vector3(x, WorldView.GROUND_OFFSET, y)));
    }

    /// <summary>In the debug battle (the player against the own base), a trooper tapped in at the
    /// start lands and takes the castle, which ends the battle won.</summary>
    [Fact]
    public void ATrooperTappedInAtTheStartOfTheDebugBattleLandsAndWinsItByTheCastle()
    {
        StartDebugBattle();
        TapField(22, 33);
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.OffensiveOwner.TroopCount == 1, 30f), "the trooper did not land");
        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null, 300f), "the debug battle gave no result");
        Assert.True(Director().UserWon && Director().DestructionDone > 0, "the castle did not fall to the player");
    }

    /// <summary>Ten seconds of the game's time are ten seconds of the battle's (within a fixed step).</summary>
    [Fact]
    public void TheBattleClockFollowsTheGamesTime()
    {
        StartDebugBattle();
        float start = Time.time, battleStart = Director().TimeSinceStart;
        Assert.True(EngineLoop.RunUntil(() => Time.time - start >= 10f, 30f));
        Assert.InRange(Director().TimeSinceStart - battleStart, 9.8f, 10.2f);
    }

    /// <summary>Waits for a T shown and clicks its child at path.</summary>
    static T ClickOn<T>(string path) where T : Component
    {
        T shown = null;
        Assert.True(EngineLoop.RunUntil(() => (shown = Shown<T>()) != null, 10f), "no " + typeof(T).Name);
        UICamera.Click(shown.transform.Find(path).gameObject);
        return shown;
    }

    /// <summary>With mocked comms a raid is fought on the player's own base: the zone's stone is
    /// spent once it starts, and a trooper tapped in lands and fights on.</summary>
    [Fact]
    public void AMockedRaidSpendsTheZonesStoneOnceItStartsAndATrooperTappedInFights()
    {
        PlayerPrefs.SetString("OfflineMode", "1");
        Scenes.Start("Main");
        Assert.True(EngineLoop.RunUntil(() => WorldView.Current != null && WorldView.Current.HudUi is CanvasHud && !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "home not reached");
        NewPlayer.Name();
        Session.Instance.Profile.Troops.ApplyUnlockTroop(new TroopLevelTO { troopId = "gunner-1", techniqueLevel = 1 });
        Session.Instance.Profile.Resources.Add(ResourceType.Stones, 1);
        int stones = Session.Instance.Profile.Resources.Get(ResourceType.Stones);
        UICamera.Click(((Component)WorldView.Current.HudUi).GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Battle").gameObject);
        ClickOn<BattleSelectDialog>("Zones");
        ClickOn<BattleZoneItem>("Battle");
        BattleSetupTroopSelector selector = null;
        Assert.True(EngineLoop.RunUntil(() => (selector = Shown<BattleSetupTroopSelector>()) != null && selector.GetComponentsInChildren<ShuttleTroopSlot>().Length > 1, 10f), "no troop select dialog");
        selector.GetComponentsInChildren<ShuttleTroopSlot>()[1].TroopDropped(Config.Shared.GetTroopById("gunner-1"), true);
        UICamera.Click(selector.transform.Find("Battle").gameObject);
        Assert.True(EngineLoop.RunUntil(() => ShownBattleStarted() && TileWorld.Primary.Setup is PVPWorldSetup, 60f), "the raid did not start");
        Assert.Equal(stones - 1, Session.Instance.Profile.Resources.Get(ResourceType.Stones));

        TapField(22, 33);
        TileEntity castle = TileWorld.Primary.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.id == "castle-1");
        Assert.True(EngineLoop.RunUntil(() => castle.Status.Health < castle.Status.MaxHealth, 30f), "the trooper did not fight");
        Assert.Equal(BattleDirectorStage.Started, Director().Stage);
    }
}
