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

    /// <summary>The mocked game at home, a new player's; then, by taps, the battle menu's campaign
    /// list, its first node and the troop selection's launch, up to the battle's troop bar.</summary>
    static void StartCampaignBattle(Action atHome = null, Action beforeLaunch = null)
    {
        PlayerPrefs.SetString("OfflineMode", "1");
        Scenes.Start("Main");
        Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
            && !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "home not reached");
        NewPlayer.Name();
        atHome?.Invoke();
        UICamera.Click(((Component)WorldView.Current.HudUi).GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Battle").gameObject);
        UICamera.Click(WaitFor(() => Shown<BattleSelectDialog>(), "the battle menu").transform.Find("Campaign").gameObject);
        PortraitPanelSymbol node = WaitFor(() => Shown<CampaignGroupsDialog>(), "the campaign list").Grid.transform.Find("campaign-1-1").GetComponent<PortraitPanelSymbol>();
        Assert.Equal("Outpost", node.Title);
        UICamera.Click(node.gameObject);
        BattleSetupTroopSelector selector = WaitFor(() => Shown<BattleSetupTroopSelector>(), "the troop selection");
        Assert.True(EngineLoop.RunUntil(() => selector.GetComponentsInChildren<ShuttleTroopSlot>().Length > 0, 10f), "no shuttle slots");
        beforeLaunch?.Invoke();
        UICamera.Click(selector.transform.Find("Battle").gameObject);
        Assert.True(selector.Confirmed, "the squad was not launched");
        Assert.True(EngineLoop.RunUntil(() => Director() != null && TileWorld.Primary.Setup is CampaignWorldSetup
            && WorldView.Current != null && WorldView.Current.HudUi is BattleHud && TroopButton("ranger-1") != null, 60f), "no campaign battle");
    }

    static T WaitFor<T>(Func<T> find, string what) where T : class
    {
        T found = null;
        Assert.True(EngineLoop.RunUntil(() => (found = find()) != null, 30f), "no " + what);
        return found;
    }

    static DeployTroopButton TroopButton(string troopId)
    {
        return ((Component)WorldView.Current.HudUi).GetComponentsInChildren<DeployTroopButton>(true).FirstOrDefault(b => b.TroopTemplate != null && b.TroopTemplate.id == troopId);
    }

    static ShuttleNavigation Shuttle()
    {
        return TileWorld.Primary.Entities.Entities.Select(e => e.FindComponent<ShuttleNavigation>()).FirstOrDefault(n => n != null);
    }

    /// <summary>A tap on the field at a tile, once the camera holds the tile still on the screen (a
    /// tap is read two frames on).</summary>
    static void TapField(float x, float y)
    {
        Camera camera = WorldView.Current.Camera.theCamera;
        Vector3 at = new Vector3(x, WorldView.GROUND_OFFSET, y), seen;
        int frames = 0;
        do
        {
            seen = camera.WorldToScreenPoint(at);
            EngineLoop.RunFrames(1);
        } while (Vector3.Distance(camera.WorldToScreenPoint(at), seen) > 1f && ++frames < 150);
        Input.Tap(seen);
        EngineLoop.RunFrames(2);
    }

    /// <summary>The troop's button tapped, then the field.</summary>
    static void Deploy(string troopId, float x, float y)
    {
        UICamera.Click(TroopButton(troopId).gameObject);
        TapField(x, y);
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

    /// <summary>The campaign battle with the squad tapped in beside the cannon, the ranger as the
    /// shuttle comes in and the trooper as it leaves again: both land, the battle starts, and it ends
    /// once the cannon has shot them both.</summary>
    [Fact]
    public void TroopsTappedInAsTheShuttleComesAndGoesLandAndTheBattleEndsWhenAllAreDead()
    {
        StartCampaignBattle();
        Assert.True(EngineLoop.RunUntil(() => Shuttle() != null && Shuttle().state == ShuttleNavigation.State.EnteringToHoldingPosition, 30f), "no shuttle coming in");
        Deploy("ranger-1", 22, 31);
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.OffensiveOwner.TroopCount == 1 && Director().Stage == BattleDirectorStage.Started, 30f), "the ranger did not land");
        Assert.True(EngineLoop.RunUntil(() => Shuttle().state == ShuttleNavigation.State.LaunchingToLeave, 30f), "the shuttle did not leave");
        Deploy("trooper-1", 22, 31);
        Assert.True(EngineLoop.RunUntil(() => Director().AreAllTroopsDeployed(), 30f), "the trooper did not land");
        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null, 400f), "the campaign battle gave no result");
        Assert.True(Finished() && !Director().AttackerWon && TileWorld.Primary.OffensiveOwner.TroopCount == 0);
        Assert.True(Director().TimeSinceStart < Director().TimeGiven, "the battle ran to its time limit");
    }

    /// <summary>A new player's squad in the campaign's first node: the ranger, which outranges the
    /// cannon, tapped in at once beyond its reach; the trooper once the cannon's fall has won the
    /// mana of its charge. Gives the charge's button.</summary>
    static DeployTechniqueButton DeployTheSquadBeyondTheCannon(Action atHome = null, Action beforeLaunch = null)
    {
        StartCampaignBattle(atHome, beforeLaunch);
        Deploy("ranger-1", 22, 40);
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.AttackerState.Mana >= 10, 200f), "the cannon's mana was not won");
        Deploy("trooper-1", 22, 40);
        return ((Component)WorldView.Current.HudUi).GetComponentsInChildren<DeployTechniqueButton>(true).Single(b => b.TroopTemplate != null && b.TroopTemplate.id == "trooper-1");
    }

    /// <summary>Continue after a won campaign battle: the result screen shows the gold won, then
    /// the troop's XP is played, a tap ends it and the player is home.</summary>
    [Fact]
    public void ContinueAfterABattleWithTroopsShowsTheXPEarnedThenGoesHome()
    {
        // The trooper is 10 XP short of level 2, the last before its workshop stage, and level 2's
        // gold is there (the player plays once home has loaded, so the queues at home later run).
        DeployTheSquadBeyondTheCannon(() =>
        {
            Session.Instance.Profile.Troops.AddExperience("trooper-1", 90);
            Session.Instance.Profile.Resources.Add(ResourceType.Gold, 120);
        });
        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null, 400f), "the campaign battle gave no result");
        Assert.True(Director().UserWon, "the first node was not won");
        int xp = Director().Setup.PopulateToBattleResult(TileWorld.Primary).troopsExperienceEarned.First(t => t.troopId == "trooper-1").xpEarned;
        UILabel won = ResultScreen().transform.Find("Rewards/Reward0/Amount").GetComponent<UILabel>();
        Assert.True(EngineLoop.RunUntil(() => won.gameObject.activeInHierarchy && won.text == Director().StolenResources.Get(ResourceType.Gold).ToString(), 5f), "the result screen shows no gold won");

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

    /// <summary>The home base's one shuttle lands, where its hangar stands.</summary>
    static void ShuttleLandsAtTheHangar()
    {
        TileWorld home = Session.Instance.Profile.World;
        TileEntity hangar = home.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.providesShuttles.Length > 0);
        ShuttleNavigation shuttle = null;
        Assert.True(EngineLoop.RunUntil(() => (shuttle = home.Entities.Entities.Where(e => !e.IsRemoved && e.ShuttleTemplate != null)
            .Select(e => e.FindComponent<ShuttleNavigation>()).SingleOrDefault()) != null && shuttle.state == ShuttleNavigation.State.LandedAtHome, 10f), "no shuttle landed at home");
        Assert.Equal(new Vector2(hangar.CenterPosition.x, hangar.CenterPosition.y), new Vector2(shuttle.CenterPosition.x, shuttle.CenterPosition.y));
    }

    /// <summary>The squad launched on a frame after which the home world ticks once more (it ticks
    /// on even frames) before it is left, so the shuttle's landing at home is still to come during
    /// the battle: back home, and after a restart, the shuttle stands at the hangar and nothing
    /// throws.</summary>
    [Fact]
    public void BackHomeFromABattleAndAfterARestartTheShuttleStandsAtTheHangar()
    {
        var exceptions = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message + stack); };
        Application.logMessageReceived += log;
        DeployTheSquadBeyondTheCannon(null, () => { if (Time.frameCount % 2 == 0) EngineLoop.RunFrames(1); });
        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null, 400f), "the campaign battle gave no result");
        EngineLoop.RunFrames(2);
        UICamera.Click(ResultScreen().transform.Find("Continue").gameObject);
        // The troop's XP is tapped away.
        Assert.True(EngineLoop.RunUntil(() => { Input.Tap(Vector3.zero); return WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
            && !Session.Instance.Scenes.TravellingOrTransitioning; }, 60f), "not home");
        ShuttleLandsAtTheHangar();

        App.Instance.Restart();
        Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "not home after the restart");
        ShuttleLandsAtTheHangar();
        Application.logMessageReceived -= log;
        Assert.Empty(exceptions);
    }

    [Fact]
    public void DeployingOutsideTheDeployableAreaIsRefused()
    {
        StartCampaignBattle();
        UICamera.Click(TroopButton("trooper-1").gameObject);

        TapField(22, 22); // on the castle
        TapField(-3, 5); // off the map
        EngineLoop.RunFrames(30);
        Assert.Equal(0, TileWorld.Primary.OffensiveOwner.TroopCount);
        Assert.True(TroopButton("trooper-1").CanDeploy());
    }

    static T Shown<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
    }

    /// <summary>A raid from the battle zone: the troops picked in the troop select dialog, a rival's
    /// base found by the server, the trooper tapped in and the battle run to its result (or
    /// retreated from ten seconds in), which the server keeps in both players' logs.</summary>
    static void Raid(GameServer server, bool retreat = false)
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
        int stones = Session.Instance.Profile.Resources.Get(ResourceType.Stones);
        Session.Instance.Profile.Troops.ApplyUnlockTroop(new TroopLevelTO { troopId = "gunner-1", techniqueLevel = 1 });

        UICamera.Click(((Component)WorldView.Current.HudUi).GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Battle").gameObject);
        BattleSelectDialog menu = null;
        Assert.True(EngineLoop.RunUntil(() => (menu = Shown<BattleSelectDialog>()) != null, 10f), "no battle menu");
        Assert.True(EngineLoop.RunUntil(() => Fabric.EventManager.Instance.GetSwitch("Music") == "BattleSelect", 5f), "no battle menu music");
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
        Assert.True(EngineLoop.RunUntil(() => Fabric.EventManager.Instance.GetSwitch("Music") == "Battle", 5f), "no battle music");
        Assert.Equal(stones - 1, Session.Instance.Profile.Resources.Get(ResourceType.Stones));
        Assert.Equal("rival", TileWorld.Primary.Setup.Defender.Clide);
        Assert.Equal(TileWorld.Primary.Setup.Defender.Name, rivalName.text);

        Deploy("trooper-1", 22, 33);
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.OffensiveOwner.TroopCount == 1, 30f), "the trooper did not land");
        if (retreat)
        {
            Assert.True(EngineLoop.RunUntil(() => Director().TimeSinceStart > 10f, 30f), "the raid did not run on");
            UICamera.Click(((Component)WorldView.Current.HudUi).transform.Find("Exit").gameObject);
            UICamera.Click(WaitFor(() => UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.text == "Retreat" && l.GetComponentInParent<BasicDialog>() != null), "the retreat's confirmation").transform.parent.gameObject);
        }
        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null && Director().SaveState == BattleSaveState.Saved, 400f), "the raid gave no result");
    }

    /// <summary>The battle log's replay of the raid, from the server, played to its end.</summary>
    static void ReplayFromTheLog(BattleLogDialog log)
    {
        UICamera.Click(log.Detail.transform.Find("Replay/Button").gameObject);
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.Setup is ReplayWorldSetup && WorldView.Current.HudUi is ReplayHud && Finished(), 400f), "the replay did not finish");
    }

    /// <summary>Time taken as the battle log shows it: from the first tap to the battle's end.</summary>
    static string TimeTaken(TileWorld battle)
    {
        var inputs = battle.FindComponent<InputRecorder>().Inputs;
        return DateUtils.CreateFriendlyTimeSpanString(TimeSpan.FromSeconds((inputs.Last().tickNumber - inputs.First().tickNumber) * ConfigUtils.fixedDeltaTime), "");
    }

    [Fact]
    public void ARetreatedRaidsReplayEndsInTheRetreat()
    {
        using (var server = new GameServer())
        {
            Raid(server, true);
            Assert.True(Director().UserRetreated && !Director().UserWon);
            // The result screen sounds the loss, though the rival shares the player's faction.
            Assert.True(Fabric.EventManager.Instance.IsEventActive("battle_lost_sting", null));
            Assert.False(Fabric.EventManager.Instance.IsEventActive("battle_won_sting", null));
            string raid = Result(TileWorld.Primary), taken = TimeTaken(TileWorld.Primary);
            UICamera.Click(ResultScreen().transform.Find("Continue").gameObject);
            Assert.True(EngineLoop.RunUntil(() => WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
                && !Session.Instance.Scenes.TravellingOrTransitioning && WorldView.Current.HudUi is CanvasHud, 60f), "not home again");

            UICamera.Click(((Component)WorldView.Current.HudUi).GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "BattleLog").gameObject);
            BattleLogDialog log = WaitFor(() => Shown<BattleLogItem>() != null ? Shown<BattleLogDialog>() : null, "battle log");
            Assert.Equal(taken, log.Detail.TimeTakenLabel.text);
            ReplayFromTheLog(log);
            Assert.Equal(raid, Result(TileWorld.Primary));
        }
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

            ReplayFromTheLog(log);
            Assert.Equal(raid, Result(TileWorld.Primary));
            Assert.EndsWith(" VS " + rival, ((Component)WorldView.Current.HudUi).transform.Find("Players").GetComponent<UILabel>().text);
        }
    }

    /// <summary>The campaign's first node, won by a new player's squad; the trooper's charge is cast
    /// with the mana that the cannon's fall won.</summary>
    [Fact]
    public void ATroopsTechniqueIsPickedOverItsTargetOrByTappingTheTroopAndCastWithTheManaWon()
    {
        DeployTechniqueButton charge = DeployTheSquadBeyondTheCannon();
        Component hud = (Component)WorldView.Current.HudUi;
        // The trooper's button shows over its target once it is on the field.
        Assert.True(EngineLoop.RunUntil(() => charge.TargetButton.gameObject.activeInHierarchy, 30f), "no technique button over the trooper's target");
        Assert.True(charge.CanDoAbility());
        EngineLoop.RunFrames(1);
        // Held, the button over the target shows the charge's tip; let go, it hides it.
        TechniqueInfoTip tip = hud.transform.Find("TechniqueTip").GetComponent<TechniqueInfoTip>();
        UICamera.Notify(charge.TargetButton.gameObject, "OnPress", true);
        Assert.True(tip.InternalTooltipHolder.activeInHierarchy && tip.InternalNameLabel.text != "", "no tip while held");
        UICamera.Notify(charge.TargetButton.gameObject, "OnPress", false);
        Assert.False(tip.InternalTooltipHolder.activeInHierarchy);

        UICamera.Click(charge.TargetButton.gameObject);
        Assert.True(charge.Selected, "the charge was not picked");

        // A tap on the trooper, where it stands fighting, picks it for its technique; a tap on the
        // castle then casts it.
        TileEntity trooper = charge.TroopEntity;
        Assert.True(EngineLoop.RunUntil(() => trooper.Abilities.GetActiveState() != null, 30f), "the trooper never fought");
        TapField(trooper.CenterPosition.x, trooper.CenterPosition.y);
        Assert.Same(trooper, hud.GetComponent<TechniqueTapController>().GetSelectedTroop());
        TapField(22, 22);
        Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.AttackerState.Mana == 0, 5f), "the charge spent no mana");
        Assert.False(charge.TargetButton.gameObject.activeInHierarchy);
        Assert.True(EngineLoop.RunUntil(() => ResultScreen() != null, 400f), "the campaign battle gave no result");
        Assert.True(Director().UserWon, "the first node was not won");
    }

    [Fact]
    public void ABoostIsCastOnTheFieldOnceAndTakenFromThePlayersBoosts()
    {
        StartCampaignBattle(() => Session.Instance.Profile.Boosts.AddBoost("boost-rage")); // as a chest's prize
        DeployBoostButton boost = ((Component)WorldView.Current.HudUi).GetComponentInChildren<DeployBoostButton>();
        TileEntity storage = TileWorld.Primary.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.id == "storage-1");
        float health = storage.Status.Health;
        // Until the battle starts (as the shuttle comes in), the button picks the boost to bring.
        Assert.True(EngineLoop.RunUntil(() => Director().Stage == BattleDirectorStage.Started, 30f), "the battle did not start");

        UICamera.Click(boost.gameObject);
        Assert.True(boost.Selected, "the boost was not picked");
        TapField(28, 24); // on the storage
        Assert.True(EngineLoop.RunUntil(() => storage.Status.Health < health, 5f), "the boost did no harm");
        Assert.Empty(Session.Instance.Profile.Boosts.GetOwnedBoosts());
        Assert.False(boost.CanDeploy());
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
