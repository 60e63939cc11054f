using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The contests of the game started online against the server stand-in, at the home base.
/// </summary>
[Collection("Engine")]
public class ContestTests : IDisposable
{
	readonly GameServer server = new GameServer();

	public ContestTests()
	{
		EngineLoop.Reset();
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "contest-tests-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.SetInt("OfflineMode", 0);
		server.Start(0);
		server.ContestStageSeconds = 1;
		AppConfig.Selected().networkConfig.port = server.Port;
		Scenes.Start("Main");
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World, 60f), "the home base was not reached");
		NewPlayer.Name();
	}

	public void Dispose()
	{
		// The session stops (as on quit) first, so the closing server reaches no live network of the
		// next test.
		if (Session.Exists) {
			Session.Instance.Stop();
		}
		EngineLoop.Reset();
		SALang.SetStrings(null); // a test's texts go with it
		server.Dispose();
	}

	static UserContests Contests { get { return Session.Instance.Contests; } }

	[Theory]
	[InlineData(ContestType.KingdomLeague, "Waiting InProgress Post None")]
	[InlineData(ContestType.PersonalTournament, "InProgress Post None")]
	[InlineData(ContestType.EliteMode, "InProgress InProgress InProgress Post None")]
	public void EachContestMovesThroughItsStagesAsItsTimesPass(ContestType type, string expected)
	{
		var stages = new List<string>();
		Contests.StageChanged += changed => {
			if (changed == type) {
				stages.Add(Contests.Get(type).StageType.ToString().Replace("ContestStage", string.Empty));
			}
		};
		Enter(type);
		Assert.True(EngineLoop.RunUntil(() => stages.Count > 0, 10f), "the contest was not entered");
		Assert.True(Contests.Get(type).GetTimeToExpire() > TimeSpan.Zero);

		// Each stage that runs out is nudged on, as the contest's panels do each tick.
		Assert.True(EngineLoop.RunUntil(() => {
			Contests.Get(type).TryNudgeForNextStage();
			return Contests.Get(type).StageType == ContestStageType.ContestStageNone;
		}, 30f), "the contest did not end: " + string.Join(" ", stages));
		Assert.Equal(expected, string.Join(" ", stages));
	}

	[Fact]
	public void RewardsAreChosenByRank()
	{
		PersonalTournamentStage tournament = Contests.PersonalTournament;
		Func<int, string> rewards = place => string.Join(",", tournament.GetRewardsForPosition(place)
			.Cast<CurrencyReward>().Select(r => r.resource.type + " " + r.resource.amount));

		Assert.Equal("Premium 100", rewards(0));
		Assert.Equal("Premium 50", rewards(1));
		Assert.Equal("Premium 50", rewards(4));
		Assert.Equal("Gold 500", rewards(5));
		Assert.Equal(string.Empty, rewards(20));
	}

	[Fact]
	public void AWarNodeThatCannotBeAttackedIsRefused()
	{
		UserProfile profile = Session.Instance.Profile;
		profile.SetAllianceMembership(new Alliance("ours"), null);
		var me = new WarPlayerProgressTO { clide = profile.Clide, morale = 2, wins = 1 };
		var side = new WarProgressItemTO
		{
			alliance = new AllianceTO { id = "ours" },
			nodes = new[] { new WarNodeTO { nodeId = "n1" }, new WarNodeTO { nodeId = "n2" }, new WarNodeTO { nodeId = "n3" } },
			playerProgress = new[] { me },
		};
		Assert.False(Contests.War.CanPlayerAttackNode(profile, "n2"));

		Contests.UpdateState(new ContestTO { contestId = "war-1", type = ContestType.War, stage = ContestStageType.ContestStageInProgress, warProgress = new[] { side } }, ContestStateUpdatePeriod.AtSync);

		Assert.IsType<WarStageInProgress>(Contests.War);
		Assert.False(Contests.War.CanPlayerAttackNode(profile, "n1"), "a base already beaten");
		Assert.True(Contests.War.CanPlayerAttackNode(profile, "n2"));
		Assert.False(Contests.War.CanPlayerAttackNode(profile, "n3"), "a base not yet reached");
	}

	static T Shown<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
	}

	static T Wait<T>(Func<T> find, string what, float seconds = 30f) where T : class
	{
		T found = null;
		Assert.True(EngineLoop.RunUntil(() => (found = find()) != null, seconds), what);
		return found;
	}

	/// <summary>The home HUD's menu, and its button tapped.</summary>
	static void TapHub(string button)
	{
		var hud = Wait(() => WorldView.Current.HudUi as CanvasHud, "the home HUD");
		UICamera.Click(hud.transform.Find("CanvasUI/Hub").gameObject);
		UICamera.Click(Wait(() => Shown<HubDialog>(), "the hub menu").transform.Find("Buttons/" + button).gameObject);
	}

	/// <summary>The war, from the home HUD's battle menu (the league's entry while a league is on offer).</summary>
	static void TapWar()
	{
		UICamera.Click(Wait(() => WorldView.Current.HudUi as CanvasHud, "the home HUD").transform.Find("CanvasUI/Battle").gameObject);
		UICamera.Click(Wait(() => Shown<BattleSelectDialog>(), "the battle menu").transform.Find("AllianceWar").gameObject);
	}

	static PersonalTournamentDialog OpenTournament(string panel)
	{
		TapHub("PersonalTournament");
		PersonalTournamentDialog dialog = Wait(() => Shown<PersonalTournamentDialog>(), "the tournament dialog");
		Assert.True(EngineLoop.RunUntil(() => new[] { "Ready", "InProgress", "Finished" }.All(p => dialog.transform.Find(p).gameObject.activeSelf == (p == panel)), 15f), "the tournament shows " + panel);
		return dialog;
	}

	/// <summary>The contest entered by taps: the tournament and elite mode from the hub, the league (by a new alliance) from the battle menu.</summary>
	static void Enter(ContestType type)
	{
		if (type == ContestType.PersonalTournament) {
			UICamera.Click(OpenTournament("Ready").transform.Find("Ready/Join").gameObject);
		} else if (type == ContestType.EliteMode) {
			Session.Instance.Profile.Resources.Add(ResourceType.Honour, 1200);
			TapHub("Elite");
			EliteModeDeclarePanel enlist = Wait(() => Shown<EliteModeDeclarePanel>(), "elite mode's status");
			EngineLoop.RunFrames(1);
			UICamera.Click(enlist.transform.Find("Declare").gameObject);
		} else {
			Session.Instance.Profile.Resources.Add(ResourceType.Premium, 100);
			comms.CreateAllianceCommand.StartCoroutine("Knights");
			Assert.True(EngineLoop.RunUntil(() => Session.Instance.Profile.InAlliance, 15f), "the alliance is founded");
			TapWar();
			KingdomLeagueInactiveDialog entry = Wait(() => Shown<KingdomLeagueInactiveDialog>(), "the league's entry");
			EngineLoop.RunFrames(1);
			UICamera.Click(entry.transform.Find("Enrol").gameObject);
		}
	}

	/// <summary>A rival alliance of one (its king) has declared war; the player founds an alliance and declares too
	/// (or, given whileWaiting, declares first and waits, and the rival then declares).</summary>
	UserProfile DeclareWarOnARivalOfOne(Action whileWaiting = null)
	{
		// The war outlasts its battles however slow the machine (a one-second stage ends in the middle).
		server.ContestStageSeconds = 600;
		UserProfile profile = Session.Instance.Profile;
		profile.Resources.Add(ResourceType.Premium, 100);
		profile.Troops.GetTroopLevels().Add(new TroopLevelTO { troopId = "gunner-1", techniqueLevel = 1 }); // a battle takes two troops
		comms.CreateAllianceCommand.StartCoroutine("Knights");
		Assert.True(EngineLoop.RunUntil(() => profile.InAlliance, 15f), "the alliance is founded");
		if (whileWaiting != null) {
			Contests.War.StartContest();
			Assert.True(EngineLoop.RunUntil(() => Contests.War is WarStageWaiting, 15f), "the war is declared");
			whileWaiting();
		}
		server.HandleFor("rival", new WolfServiceReq { createAlliance = new ReqCreateAlliance { name = "Rivals" } });
		server.HandleFor("rival", new WolfServiceReq { enrollContest = new ReqEnrollContest { contestId = "war-1" } });
		if (whileWaiting == null) {
			Contests.War.StartContest();
		} else {
			comms.GetContestsCommand.CreateAndEnqueue(); // as a nudge asks
		}
		Assert.True(EngineLoop.RunUntil(() => Contests.War is WarStageInProgress, 15f), "the war is on");
		return profile;
	}

	/// <summary>The base picked on the war map is attacked through troop selection, and its castle falls (once the troops land, or before any do).</summary>
	static void WinAWarBattle(WarMapNodeContextMenu menu, bool landTroops = true)
	{
		UICamera.Click(menu.transform.Find("Battle").gameObject);
		BattleSetupTroopSelector troops = Wait(() => Shown<BattleSetupTroopSelector>(), "troop selection");
		Assert.True(EngineLoop.RunUntil(() => Shown<ShuttleTroopSlot>() != null, 10f), "the shuttle to fill");
		ShuttleTroopSlot[] slots = troops.GetComponentsInChildren<ShuttleTroopSlot>();
		foreach (ShuttleDraggableTroop troop in troops.GetComponentsInChildren<ShuttleDraggableTroop>().Where(t => !slots.Any(s => s.TroopTemplate == t.Troop))) {
			UICamera.Click(troop.gameObject); // the troops not yet in the shuttle go in
		}
		Assert.True(EngineLoop.RunUntil(() => slots.All(s => s.HasTroop()), 5f), "the troops are in the shuttle");
		UICamera.Click(troops.transform.Find("Battle").gameObject);
		Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary != null && TileWorld.Primary.Setup is PVPWorldSetup && TileWorld.Primary.BattleDirector != null
			&& TileWorld.Primary.BattleDirector.Stage == BattleDirectorStage.Started, 60f), "the war battle starts");

		if (landTroops) {
			DeployTroopButton trooper = ((Component)WorldView.Current.HudUi).GetComponentsInChildren<DeployTroopButton>(true).First(b => b.TroopTemplate != null);
			Assert.True(trooper.TryDeploy(new Vector2(22, 33), false));
			Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary.OffensiveOwner.TroopCount > 0, 30f), "the troops land");
		}
		bool refreshed = false;
		Contests.War.ProgressUpdated += () => refreshed = true;
		if (!landTroops) {
			// With no troop, the castle falls by hand.
			TileEntity castle = null;
			TileWorld.Primary.Entities.ForEachEntity(e => { castle = e.Template is BuildingTemplate && ((BuildingTemplate)e.Template).type == BuildingType.Castle ? e : castle; return true; });
			castle.Status.SetHealth(0);
		}
		Assert.True(EngineLoop.RunUntil(() => refreshed && RootUI.Instance.GetCurrentDialog() is PostBattleScreen, 60f), "the battle's result, then the war's new state");
	}

	[Fact]
	public void AWarBaseIsScoutedThenAttackedFromTheMapThroughTroopSelectionAndTheWarMovesOn()
	{
		// Declared first, the war waits for a rival in the war's dialog.
		UserProfile profile = DeclareWarOnARivalOfOne(() => {
			Contests.War.ShowMainDialog();
			Wait(() => Shown<WarWaitingPanel>(), "the war waits for a rival");
			RootUI.Instance.CloseAllDialogs();
		});
		Assert.Equal(5, Contests.War.GetPlayerMorale(profile));

		// The first visit to the war map shows its instructions; each base shows its owner.
		Session.Instance.Scenes.GoToWarMap();
		TutorialSlideDialog slides = Wait(() => Shown<TutorialSlideDialog>(), "the raid instructions");
		Assert.Equal("raid-instruction-title 2", Text(slides, "Title") + " " + slides.GetComponentsInChildren<TutorialSlidePanel>().Length);
		UICamera.Click(slides.transform.Find("Ok").gameObject);
		Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<WarMapNodeOverlayUI>().Any(o => Text(o, "Name") == "rival" && Text(o, "Attacking") == "1"), 10f), "the rival's base shows its owner and attacker");
		WarMapNodeContextMenu menu = Wait(() => Shown<WarMapNodeContextMenu>(), "the player's base is picked on the war map");

		// The base is scouted first; leaving the visit comes back to the war map.
		UICamera.Click(menu.transform.Find("Scout").gameObject);
		VisitHud visit = Wait(() => Shown<VisitHud>(), "the base is scouted");
		EngineLoop.RunFrames(1);
		Assert.Equal("rival", TileWorld.Primary.Setup.Defender.Clide);
		UICamera.Click(visit.transform.Find("Exit").gameObject);
		menu = Wait(() => MapView.CurrentMap is WarMap ? Shown<WarMapNodeContextMenu>() : null, "back on the war map");
		WinAWarBattle(menu);
		Assert.True(TileWorld.Primary.BattleDirector.AttackerWon);
		string fought = Outcome();
		WarPlayerProgressTO me = Contests.War.FindPlayerProgress(profile);
		Assert.Equal("4 1 10", me.morale + " " + me.wins + " " + Contests.War.GetAlliancePoints(profile.Alliance.Id));

		// Back on the war map, the points show there and in the players' standings.
		Session.Instance.Scenes.GoToWarMap();
		WarMapUI map = Wait(() => Shown<WarMapUI>(), "the war map again");
		Assert.True(EngineLoop.RunUntil(() => Text(map, "Top/LeftPoints") == "10", 10f), "the map's points");
		UICamera.Click(map.transform.Find("Leaderboard").gameObject);
		WarPlayersLeaderboardItem row = Wait(() => Shown<WarPlayersLeaderboardItem>(), "the players' standings");
		Assert.Equal("10 0", Text(row, "LeftScore") + " " + Text(row, "RightScore"));

		// The base beaten, picked on the map once the standings close, replays the battle fought on it.
		RootUI.Instance.CloseAllDialogs();
		UICamera.Click(AllianceTests.Label(UnityEngine.Object.FindObjectsOfType<WarMapNodeView>().Single(n => !n.IsRival && n.NodeIndex == 0)));
		menu = Wait(() => Shown<WarMapNodeContextMenu>(), "the beaten base is picked");
		// Its overlay, shown beside the menu, offers a scout where no battle is left.
		WarMapNodeSelectedOverlayUI overlay = Shown<WarMapNodeSelectedOverlayUI>();
		Assert.Equal("rival Scout", Text(overlay, "Name") + " " + Text(overlay, "Battle/Label"));
		UICamera.Click(overlay.transform.Find("Battle").gameObject);
		UICamera.Click(Wait(() => Shown<VisitHud>(), "the beaten base is scouted").transform.Find("Exit").gameObject);
		Wait(() => MapView.CurrentMap is WarMap ? Shown<WarMapUI>() : null, "back on the war map");
		EngineLoop.RunFrames(1); // the map's own pick, in its Start, comes first
		UICamera.Click(AllianceTests.Label(UnityEngine.Object.FindObjectsOfType<WarMapNodeView>().Single(n => !n.IsRival && n.NodeIndex == 0)));
		menu = Wait(() => Shown<WarMapNodeContextMenu>(), "the beaten base is picked again");
		UICamera.Click(menu.transform.Find("Replay").gameObject);
		Assert.True(EngineLoop.RunUntil(() => TileWorld.Primary != null && TileWorld.Primary.Setup is ReplayWorldSetup && TileWorld.Primary.BattleDirector != null
			&& TileWorld.Primary.BattleDirector.Stage == BattleDirectorStage.Finished, 400f), "the replay did not finish");
		Assert.Equal(fought, Outcome());
	}

	/// <summary>The battle's end: who won, the destruction, and the entities left alive with their health.</summary>
	static string Outcome()
	{
		float health = 0;
		int alive = 0;
		TileWorld.Primary.Entities.ForEachEntity(e => { health += e.Status.Health; alive += e.Status.Alive ? 1 : 0; return true; });
		return TileWorld.Primary.BattleDirector.AttackerWon + " " + TileWorld.Primary.BattleDirector.DestructionDone + " " + alive + " " + Mathf.Round(health);
	}

	[Fact]
	public void BeatingTheEnemyKingIsAnnouncedOnTheWayHome()
	{
		DeclareWarOnARivalOfOne(); // the rival's one base is its king's
		Session.Instance.Scenes.GoToWarMap();
		// No troop lands, so the battle gives no troop XP, whose sequence would come before home.
		WinAWarBattle(Wait(() => Shown<WarMapNodeContextMenu>(), "the king's base is picked on the war map"), false);
		WorldPlayerInfo defender = TileWorld.Primary.Setup.Defender;
		// The two texts a language config would bring.
		SALang.SetStrings(new Dictionary<string, string> { { "role-name-alliance", "[role] [name] of [alliance]" }, { "alliance-role-King", "King" } });
		UICamera.Click(((Component)RootUI.Instance.GetCurrentDialog()).transform.Find("Continue").gameObject);
		KingDefeatedDialog king = Wait(() => Shown<KingDefeatedDialog>(), "the king is defeated");
		Assert.Equal("King " + defender.Name + " of Rivals", Text(king, "OtherPlayer"));
		UICamera.Click(king.transform.Find("Continue").gameObject);
		Assert.True(EngineLoop.RunUntil(() => Shown<KingDefeatedDialog>() == null && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World, 60f), "home again");
	}

	[Fact]
	public void AWinOfAnAllianceMateReachesThePlayersWarMapLiveWithItsNextAnswer()
	{
		// A rival alliance of one has declared war; the player founds an alliance, a mate joins, and the player declares.
		server.HandleFor("rival", new WolfServiceReq { createAlliance = new ReqCreateAlliance { name = "Rivals" } });
		server.HandleFor("rival", new WolfServiceReq { enrollContest = new ReqEnrollContest { contestId = "war-1" } });
		UserProfile profile = Session.Instance.Profile;
		profile.Resources.Add(ResourceType.Premium, 100);
		comms.CreateAllianceCommand.StartCoroutine("Knights");
		Assert.True(EngineLoop.RunUntil(() => profile.InAlliance, 15f), "the alliance is founded");
		string ours = profile.Alliance.Id;
		server.HandleFor("mate", new WolfServiceReq { requestMembership = new ReqRequestMembership { allianceId = ours } });
		server.HandleFor("mate", new WolfServiceReq { claimMembership = new ReqClaimMembership { allianceId = ours } });
		Contests.War.StartContest();
		Assert.True(EngineLoop.RunUntil(() => Contests.War is WarStageInProgress, 15f), "the war is on");
		Session.Instance.Scenes.GoToWarMap();
		WarMapUI map = Wait(() => Shown<WarMapUI>(), "the war map");
		Assert.True(EngineLoop.RunUntil(() => Text(map, "Top/LeftPoints") == "0", 10f), "the map's points");

		// The mate wins on the alliance's first base; the player's next request brings it, with no sync.
		string node = Contests.War.GetProgressOfAlliance(ours).nodes[0].nodeId;
		Assert.Equal(RespAttackContestNode.AttackContestNodeStatus.OkAttackContestNodeStatus,
			server.HandleFor("mate", new WolfServiceReq { attackContestNode = new ReqAttackContestNode { contestNodeId = node } }).attackContestNode.status);
		server.HandleFor("mate", new WolfServiceReq { finishBattle = new ReqFinishBattle { result = new BattleResultTO { contestNodeId = node, attackerWon = true } } });
		int syncs = server.Handled().Count(r => r.sync != null);
		Assert.Equal(0, Contests.War.FindPlayerProgress("mate", ours).wins);
		profile.Alliance.Members.Load(() => { });
		Assert.True(EngineLoop.RunUntil(() => Text(map, "Top/LeftPoints") == "10", 15f), "the map's points");
		Assert.Equal(1, Contests.War.FindPlayerProgress("mate", ours).wins);
		Assert.Equal(syncs, server.Handled().Count(r => r.sync != null));
	}

	[Fact]
	public void ThePersonalTournamentIsEnteredFromTheHubEndsWithItsResultAndItsCooldownIsSkippedForPremium()
	{
		PersonalTournamentDialog dialog = OpenTournament("Ready");
		Func<string, bool> showing = panel => new[] { "Ready", "InProgress", "Finished" }.All(p => dialog.transform.Find(p).gameObject.activeSelf == (p == panel));
		UICamera.Click(dialog.transform.Find("Ready/Join").gameObject);
		Assert.True(EngineLoop.RunUntil(() => showing("InProgress"), 15f), "the tournament is entered");

		// The tournament ends, and a long cooldown follows.
		server.ContestStageSeconds = 600;
		Assert.True(EngineLoop.RunUntil(() => { Contests.PersonalTournament.TryNudgeForNextStage(); return showing("Finished"); }, 30f), "the tournament ends");
		// Its result: the player, alone in the standings without the score required, wins nothing.
		ContestFinishedDialog result = Wait(() => Shown<ContestFinishedDialog>(), "the tournament's result");
		Assert.Equal("1st pt-end-failed False", Text(result, "Position") + " " + Text(result, "Result") + " " + result.transform.Find("Earned").gameObject.activeSelf);
		UICamera.Click(result.transform.Find("Leaderboard").gameObject);
		PersonalTLeaderboardDialog standings = Wait(() => Shown<PersonalTLeaderboardDialog>(), "the final standings");
		LeaderboardItem row = Wait(() => standings.GetComponentInChildren<LeaderboardItem>(), "the player's row");
		Assert.Equal("5 fights left 0", Text(row, "Detail") + " " + Text(row, "Score"));
		standings.Close();
		UICamera.Click(result.transform.Find("Ok").gameObject);
		EngineLoop.RunFrames(1);
		UserProfile profile = Session.Instance.Profile;
		profile.Resources.Add(ResourceType.Premium, 100);
		UICamera.Click(dialog.transform.Find("Finished/Skip").gameObject);
		Assert.True(EngineLoop.RunUntil(() => showing("Ready"), 15f), "the cooldown is skipped");
		Assert.Equal(90, profile.Resources.Get(ResourceType.Premium));
		Assert.True(Contests.PersonalTournament.CanStartContest());
	}

	static string Text(Component owner, string label)
	{
		return owner.transform.Find(label).GetComponent<UILabel>().text;
	}

	[Fact]
	public void AKingdomLeagueIsEnteredFromTheBattleMenuAndItsWarDeclaredFoughtAndEnded()
	{
		// A rival alliance has declared war and entered the league; the player founds an alliance
		// and enters the league, and the alliance waits for its opponents until the league starts.
		server.HandleFor("rival", new WolfServiceReq { createAlliance = new ReqCreateAlliance { name = "Rivals" } });
		server.HandleFor("rival", new WolfServiceReq { enrollContest = new ReqEnrollContest { contestId = "war-1" } });
		server.HandleFor("rival", new WolfServiceReq { enrollContest = new ReqEnrollContest { contestId = "league-1" } });
		Enter(ContestType.KingdomLeague);
		Wait(() => Shown<KingdomLeagueWaitingDialog>(), "the league's wait");
		// The league's dialog, open while it waits, shows the wait in its home tab (nothing in the game opens it then).
		KingdomLeagueDialog waiting = RootUI.AddDialogPrefab<KingdomLeagueDialog>(Resources.Load("UI/dialogs/KingdomLeagueDialog"));
		Wait(() => Shown<KingdomLeagueWaitingPanel>(), "the league's waiting panel");
		waiting.Close();
		server.ContestStageSeconds = 600;
		Assert.True(EngineLoop.RunUntil(() => { Contests.KingdomLeague.TryNudgeForNextStage(); return Contests.KingdomLeague is KingdomLeagueInProgress && Shown<KingdomLeagueWaitingDialog>() == null; }, 30f), "the league starts");

		// Its standings, its one day's fixture, and the war declared from its war room on the alliance map.
		RootUI.Instance.CloseAllDialogs(); // the battle menu
		UICamera.Click(((Component)WorldView.Current.HudUi).transform.Find("CanvasUI/Alliance").gameObject);
		Assert.True(EngineLoop.RunUntil(() => MapView.CurrentMap is AllianceMap && !Session.Instance.Scenes.Travelling, 30f), "the alliance map");
		Func<GameObject> warRoom = () => AllianceTests.Label(AllianceMap.Current.transform.Find("WarRoom"));
		UICamera.Click(warRoom());
		KingdomLeagueDialog league = Wait(() => Shown<KingdomLeagueDialog>(), "the league");
		EngineLoop.RunFrames(1);
		Func<Component, string> rows = owner => string.Join("|", owner.GetComponentsInChildren<KingdomLeagueCell>().Select(c => string.Join(" ", new[] { "Main", "Left", "Right" }.Select(l => Text(c, l)))).OrderBy(r => r));
		UICamera.Click(league.transform.Find("Tabs/Leaderboard").gameObject);
		Assert.True(EngineLoop.RunUntil(() => rows(league) == "1 Rivals |2 Knights ", 10f), "the standings: " + rows(league));
		UICamera.Click(league.transform.Find("Tabs/Fixtures").gameObject);
		Assert.True(EngineLoop.RunUntil(() => rows(league) == "0 - 0 Rivals Knights", 10f), "the fixtures: " + rows(league));
		Assert.Equal("TODAY", Text(league.GetComponentInChildren<KingdomLeagueFixtureHeader>(), "Day"));
		UICamera.Click(league.transform.Find("Tabs/Home").gameObject);
		server.ContestStageSeconds = 1;
		UICamera.Click(Wait(() => Shown<WarRoomDeclarePanel>(), "the war room").transform.Find("Declare").gameObject);
		WarInProgressPanel war = Wait(() => Shown<WarInProgressPanel>(), "the war is on");
		EngineLoop.RunFrames(1);
		Assert.Equal("Knights Rivals", Text(war, "MyName") + " " + Text(war, "RivalName"));

		// The alliance map shows the war, whose badge opens the war's own dialog.
		UICamera.Click(league.transform.Find("Close").gameObject);
		CanvasHudAtWar badge = Wait(() => Shown<CanvasHudAtWar>(), "the war's badge");
		EngineLoop.RunFrames(1);
		Assert.Equal("AT WAR", Text(badge, "Title"));
		UICamera.Click(badge.gameObject);
		Wait(() => Shown<AllianceWarDialog>() == null ? null : Shown<AllianceWarDialog>().GetComponentInChildren<WarInProgressPanel>(), "the war's dialog");

		// The war ends, and its result is shown.
		Assert.True(EngineLoop.RunUntil(() => { Contests.War.TryNudgeForNextStage(); return Shown<WarResultDialog>() != null; }, 30f), "the war's result");
		WarResultDialog result = Shown<WarResultDialog>();
		server.ContestStageSeconds = 600; // the war's cooldown ends in a second; what follows stands
		Assert.Equal("Knights drew-with-caps Rivals 0 - 0", string.Join(" ", new[] { "Kingdom", "WinLose", "OtherKingdom", "Score" }.Select(l => Text(result, l))));

		// The war settled the league's one fixture, a draw (a point each), so at the war's cooldown's
		// end the league is over: the alliance, second by the order of entry, hears its place and reward.
		Assert.True(EngineLoop.RunUntil(() => { Contests.War.TryNudgeForNextStage(); return Shown<ContestFinishedDialog>() != null; }, 30f), "the league's result");
		ContestFinishedDialog finished = Shown<ContestFinishedDialog>();
		Assert.Equal("2nd pt-end-victory 40", Text(finished, "Position") + " " + Text(finished, "Result") + " " + Text(finished, "Earned/Reward1/Amount"));
		UICamera.Click(finished.transform.Find("Leaderboard").gameObject);
		KingdomLeagueLeaderboardDialog standings = Wait(() => Shown<KingdomLeagueLeaderboardDialog>(), "the final standings");
		Assert.True(EngineLoop.RunUntil(() => rows(standings) == "1 Rivals |2 Knights ", 10f), "the final standings: " + rows(standings));
		RootUI.Instance.CloseAllDialogs();
		EngineLoop.RunFrames(1);
		UICamera.Click(warRoom());
		KingdomLeaguePostDialog post = Wait(() => Shown<KingdomLeaguePostDialog>(), "the league's end in its war room");
		EngineLoop.RunFrames(1);
		Assert.Equal("2nd 0 WINS!", Text(post, "Position") + " " + Text(post, "Wins"));
	}

	[Fact]
	public void AfterARestartTheTournamentAndTheLeagueShowTheStageThePlayerIsIn()
	{
		server.ContestStageSeconds = 600;
		Enter(ContestType.PersonalTournament);
		Assert.True(EngineLoop.RunUntil(() => Contests.PersonalTournament.StageType == ContestStageType.ContestStageInProgress, 15f), "the tournament is entered");
		RootUI.Instance.CloseAllDialogs();
		Enter(ContestType.KingdomLeague);
		Wait(() => Shown<KingdomLeagueWaitingDialog>(), "the league's wait");

		App.Instance.Restart();
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "home again");
		OpenTournament("InProgress");
		RootUI.Instance.CloseAllDialogs();
		TapWar();
		Wait(() => Shown<KingdomLeagueWaitingDialog>(), "the league still waits");
	}

	[Fact]
	public void TheLeagueEntryListsEachLeagueLevel()
	{
		Session.Instance.Profile.Resources.Add(ResourceType.Premium, 100);
		comms.CreateAllianceCommand.StartCoroutine("Knights");
		Assert.True(EngineLoop.RunUntil(() => Session.Instance.Profile.InAlliance, 15f), "the alliance is founded");
		Contests.KingdomLeague.ShowMainDialog();
		KingdomLeagueInactiveDialog entry = Wait(() => Shown<KingdomLeagueInactiveDialog>(), "the league's entry");
		EngineLoop.RunFrames(1);
		UICamera.Click(entry.transform.Find("MoreInfo").gameObject);
		LeagueLevelsDialog levels = Wait(() => Shown<LeagueLevelsDialog>(), "the league levels");
		EngineLoop.RunFrames(1);
		// The config's league rewards reach level 1: rows 0 and 1, the alliance in league 0.
		Assert.Equal("league-0 True, league-1 False", string.Join(", ", levels.GetComponentsInChildren<LeagueLevelPanel>()
			.Select(r => Text(r, "Title") + " " + r.transform.Find("Current").gameObject.activeSelf)));
	}

	[Fact]
	public void EliteModeIsEnlistedFromTheHubAndServedDayByDay()
	{
		Enter(ContestType.EliteMode);

		// Each day begins with what it asks for; the status tab follows the day.
		EliteModeBegunDialog begun = Wait(() => Shown<EliteModeBegunDialog>(), "the first day begins");
		Assert.Equal("Day 1 Begins 1,100 1,200", Text(begun, "Day") + " " + Text(begun, "Needed") + " " + Text(begun, "Now"));
		Wait(() => Shown<EliteModeInProgressPanel>(), "the day in the status tab");
		UICamera.Click(begun.transform.Find("Ok").gameObject);
		Assert.True(EngineLoop.RunUntil(() => { Contests.EliteMode.TryNudgeForNextStage(); return Shown<EliteModeWonStageDialog>() != null; }, 30f), "the first day is won");
		EliteModeWonStageDialog won = Shown<EliteModeWonStageDialog>();
		Assert.Equal("Day 1 Complete 10x rings", Text(won, "Day") + " " + Text(won, "Win"));

		// Past the last day the service ends.
		Assert.True(EngineLoop.RunUntil(() => { Contests.EliteMode.TryNudgeForNextStage(); return Shown<EliteModeLostStageDialog>() != null; }, 30f), "the service ends");
		Assert.Null(Shown<EliteModeInProgressPanel>());
	}

	[Fact]
	public void EliteModesLeaderboardTabListsThePlayersTheServerRanksByHonourAndByService()
	{
		// Another player, named and with honour on the server (the in-process answer hands over the server's own player).
		server.HandleFor("rival", new WolfServiceReq { namePlayer = new ReqNamePlayer { name = "Rival", isDefault = true } });
		server.HandleFor("rival", new WolfServiceReq { sync = new ReqSync() }).respSync.player.profile.resources = new[] { new Resource { type = ResourceType.Honour, amount = 1500 } };
		// And a veteran, on the third day of elite service (days that do not end here).
		server.ContestStageSeconds = 0;
		server.HandleFor("veteran", new WolfServiceReq { namePlayer = new ReqNamePlayer { name = "Veteran", isDefault = true } });
		server.HandleFor("veteran", new WolfServiceReq { enrollContest = new ReqEnrollContest { contestId = "elite-1" } }).enrollContest.contest.round = 3;
		TapHub("Elite");
		EliteModeDialog dialog = Wait(() => Shown<EliteModeDialog>(), "elite mode");
		Func<string> rows = () => string.Join("|", dialog.GetComponentsInChildren<LeaderboardItem>().Select(r => Text(r, "Rank") + " " + Text(r, "Name")).OrderBy(r => r));
		EngineLoop.RunFrames(1);
		UICamera.Click(dialog.transform.Find("Tabs/Leaderboard").gameObject);
		Assert.True(EngineLoop.RunUntil(() => dialog.GetComponentsInChildren<LeaderboardItem>().Length == 3, 15f), "the server's ranking");
		string me = Session.Instance.Profile.Name;
		Assert.Equal("1 Rival 1,500|2 " + me + " 0|3 Veteran 0", string.Join("|", dialog.GetComponentsInChildren<LeaderboardItem>()
			.Select(r => Text(r, "Rank") + " " + Text(r, "Name") + " " + Text(r, "Score")).OrderBy(r => r)));

		// The service board ranks by the days served (two for the veteran).
		UICamera.Click(dialog.transform.Find("Leaderboard/Boards/Streak").gameObject);
		string byService = "1 Veteran|2 " + me + "|3 Rival";
		EngineLoop.RunUntil(() => rows() == byService, 15f);
		Assert.Equal(byService, rows());
	}
}
