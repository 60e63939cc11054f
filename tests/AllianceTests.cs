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
/// The game started as the host starts it, signed in online to the server stand-in and at its home
/// base; the alliance tests share it. Other players act through the stand-in (HandleFor), as their
/// own clients would.
/// </summary>
public class AllianceGame : IDisposable
{
	/// <summary>
	/// The other players' requests go to this server through HandleFor under their own ids. The
	/// player's client reaches it over the port set below, and the tests read what the client sent
	/// from Handled().
	/// </summary>
	public readonly GameServer Server = new GameServer();

	public AllianceGame()
	{
		// The engine is reset before its data folder is set, and the folder gets a new Guid each
		// time, so no data from an earlier run is found there.
		EngineLoop.Reset();
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "alliance-tests-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.SetInt("OfflineMode", 0);
		// Started on 0, and only after Start is Server.Port read into the app's network config,
		// which the client then connects to.
		Server.Start(0);
		AppConfig.Selected().networkConfig.port = Server.Port;
		// Waits up to 60 seconds for a profile, a world view showing the profile's own world, and
		// no travel or transition still running.
		Scenes.Start("Main");
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
		NewPlayer.Name();
	}

	/// <summary>
	/// Runs once, after every test of AllianceTests has finished.
	/// </summary>
	public void Dispose()
	{
		Server.Dispose();
		EngineLoop.Reset();
	}
}

/// <summary>
/// xUnit runs the tests of one collection one after another, so this class and AllianceOfflineTests
/// never drive the shared engine at once. IClassFixture makes one AllianceGame serve every test
/// here.
/// </summary>
[Collection("Engine")]
public class AllianceTests : IClassFixture<AllianceGame>
{
	readonly AllianceGame game;

	/// <summary>
	/// Runs before each test. It closes every dialog, lets half a second pass for the closes to
	/// finish (the condition is never true, so RunUntil runs to its limit), then travels home if
	/// the last test left the player elsewhere.
	/// </summary>
	public AllianceTests(AllianceGame game)
	{
		this.game = game;
		foreach (var dialog in UnityEngine.Object.FindObjectsOfType<SABaseDialog>()) {
			dialog.Close();
		}
		EngineLoop.RunUntil(() => false, 0.5f);
		if (!AtHome()) {
			Session.Instance.Scenes.GoToHomeWorld();
			Assert.True(EngineLoop.RunUntil(AtHome, 30), "back home");
		}
	}

	static UserProfile Profile { get { return Session.Instance.Profile; } }

	/// <summary>
	/// Home here is any world view that is active with no travel running. Unlike the fixture's
	/// check, it does not compare the world with the profile's.
	/// </summary>
	static bool AtHome()
	{
		return WorldView.Current != null && WorldView.Current.gameObject.activeInHierarchy && !Session.Instance.Scenes.TravellingOrTransitioning;
	}

	/// <summary>The HUD's alliance button, tapped at home.</summary>
	static void TapAlliance()
	{
		// The button is found by its path under the HUD of the current world view.
		UICamera.Click(((Component)WorldView.Current.HudUi).transform.Find("CanvasUI/Alliance").gameObject);
	}

	/// <summary>The player, in an alliance, goes from home to its map.</summary>
	static AllianceMapUI GoToTheMap()
	{
		TapAlliance();
		// Waits for the alliance map and for travel to end, then takes the first active
		// AllianceMapUI. Wait fails the test after 15 seconds.
		return Wait(() => MapView.CurrentMap is AllianceMap && !Session.Instance.Scenes.TravellingOrTransitioning ? Shown<AllianceMapUI>() : null, "the alliance map");
	}

	/// <summary>The label of a map's node, once shown.</summary>
	public static GameObject Label(Component node)
	{
		// A node's label is the active overlay whose Target is that node's transform; overlays for
		// other nodes or hidden ones are passed over.
		return Wait(() => UnityEngine.Object.FindObjectsOfType<MapNodeOverlayUI>().FirstOrDefault(o => o.Target == node.transform && o.gameObject.activeInHierarchy), "the label of " + node.name).gameObject;
	}

	static GameObject MapLabel(string node)
	{
		// The node is a path under the current alliance map, e.g. "LordSeats/Seat" for a seat
		// below LordSeats.
		return Label(AllianceMap.Current.transform.Find(node));
	}

	/// <summary>A tap on the label of the map's node; the hall's first tap brings the camera to it, the second opens it.</summary>
	static void TapMapLabel(string node)
	{
		UICamera.Click(MapLabel(node));
		if (node == "Hall") {
			// Two seconds pass before the second tap, and the label is looked up again for it.
			EngineLoop.RunUntil(() => false, 2f);
			UICamera.Click(MapLabel(node));
		}
	}

	/// <summary>
	/// The predicate stores each result in found, so the value that ended the wait is the one
	/// returned. If none appears within 15 seconds the assertion fails with what as its message.
	/// </summary>
	static T Wait<T>(Func<T> find, string what) where T : class
	{
		T found = null;
		Assert.True(EngineLoop.RunUntil(() => (found = find()) != null, 15), what);
		return found;
	}

	static T Shown<T>() where T : Component
	{
		// Null when no instance is on an active object; inactive ones are skipped.
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
	}

	[Fact]
	public void CreatingAnAllianceSpendsItsCostAndMakesThePlayerItsLeader()
	{
		// The fixture is shared, so an earlier test may have left the player in an alliance; the
		// player leaves first and the test waits until back home.
		if (Profile.InAlliance) {
			comms.LeaveAllianceCommand.StartDepartureSequence();
			Assert.True(EngineLoop.RunUntil(() => !Profile.InAlliance && WorldView.Current != null && WorldView.Current.gameObject.activeInHierarchy && !Session.Instance.Scenes.TravellingOrTransitioning, 30), "the player leaves");
		}
		Profile.Resources.Add(ResourceType.Premium, 150);
		// The balance is read after 150 is added. With a balance of P, founding must leave P -
		// 100.
		int premium = Profile.Resources.Get(ResourceType.Premium);

		TapAlliance();
		JoinAllianceDialog join = Wait(() => Shown<JoinAllianceDialog>(), "the join dialog");
		// The founding goes through the dialogs: the join dialog's create button, then the name
		// and Submit.
		join.CreateClicked();
		CreateAllianceDialog create = Wait(() => Shown<CreateAllianceDialog>(), "the create dialog");
		create.NameInput.value = "Knights";
		create.Submit();
		Assert.True(EngineLoop.RunUntil(() => Profile.InAlliance, 15), "the alliance is founded");
		Assert.Equal(premium - 100, Profile.Resources.Get(ResourceType.Premium));
		Assert.Equal(AllianceUtils.GetCreatorRole(), Profile.AllianceMembership.Role);
	}

	[Fact]
	public void AJoinRequestOnceApprovedMakesThePlayerAMember()
	{
		// Another player founds "Guard" and makes it one that takes members by request. The client
		// learns of it only through PopulateFromTO on the returned transfer object.
		RespCreateAlliance made = game.Server.HandleFor("leader", new WolfServiceReq { createAlliance = new ReqCreateAlliance { name = "Guard" } }).createAlliance;
		game.Server.HandleFor("leader", new WolfServiceReq { updateAllianceSettings = new ReqUpdateAllianceSettings { type = AllianceTO.AllianceType.ByRequest } });
		Alliance guard = Session.Instance.Alliances.PopulateFromTO(made.alliance, true);

		comms.RequestJoinAllianceCommand.StartCoroutine(guard);
		Wait(() => Shown<WaitingJoinAllianceDialog>(), "the player waits for the answer");
		Assert.Equal(AllianceMembershipRequestTO.AllianceMembershipStatus.Requested, Profile.MembershipRequest.status);
		// The player may still be in an alliance from an earlier test, so only membership of
		// "Guard" is ruled out.
		Assert.True(Profile.Alliance == null || Profile.Alliance.Id != made.allianceId);

		// The leader approves on the server. The restart makes the client sign in again and read
		// its membership afresh, with up to 60 seconds allowed.
		game.Server.HandleFor("leader", new WolfServiceReq { approveMembership = new ReqApproveMembership { clide = Profile.Clide, approved = true } });
		App.Instance.Restart();
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && Profile.Alliance != null && Profile.Alliance.Id == made.allianceId, 60), "the player is in the alliance");
		Assert.Equal(AllianceUtils.GetDefaultRole(), Profile.AllianceMembership.Role);
		AllianceRoleChangeDialog joined = Wait(() => Shown<AllianceRoleChangeDialog>(), "the player is told");
		// Tapping Ok on the role change dialog is expected to open the alliance map. The test then
		// goes home itself.
		UICamera.Click(joined.transform.Find("Ok").gameObject);
		Assert.True(EngineLoop.RunUntil(() => MapView.CurrentMap is AllianceMap && !Session.Instance.Scenes.TravellingOrTransitioning, 30), "the alliance map opens");
		Session.Instance.Scenes.GoToHomeWorld();
		Assert.True(EngineLoop.RunUntil(() => WorldView.Current != null && WorldView.Current.gameObject.activeInHierarchy && !Session.Instance.Scenes.TravellingOrTransitioning, 30), "back home");
	}

	/// <summary>The player founds an alliance of the name.</summary>
	static Alliance Found(string name)
	{
		// 100 premium is added for the founding, the cost checked in the first test.
		Profile.Resources.Add(ResourceType.Premium, 100);
		comms.CreateAllianceCommand.StartCoroutine(name);
		// InAlliance alone could hold for an alliance from an earlier test; the name picks out the
		// new one.
		Assert.True(EngineLoop.RunUntil(() => Profile.InAlliance && Profile.Alliance.Name == name, 15), "the alliance is founded");
		return Profile.Alliance;
	}

	/// <summary>
	/// Loads the members from the server and waits for the callback. Tests also use it as the next
	/// request whose answer brings in server-side changes.
	/// </summary>
	static void LoadMembers(Alliance alliance)
	{
		bool loaded = false;
		alliance.Members.Load(() => loaded = true);
		Assert.True(EngineLoop.RunUntil(() => loaded, 15), "the members load");
	}

	[Fact]
	public void TheMapsLabelsOpenTheirRooms()
	{
		Found("Masons");
		GoToTheMap();
		// Each node's path on the map, paired with a finder for what its label should open. Every
		// dialog is closed before the next node is tapped.
		var rooms = new (string, Func<Component>)[] {
			("ThroneRoom", () => Shown<AllianceHubDialog>()), ("WarRoom", () => Shown<KingdomLeagueInactiveDialog>()), ("Hall", () => Shown<AllianceProjectContextMenu>()),
			("LordSeats/Seat", () => Shown<AllianceRoleSlotContextMenu>()), ("Workshop", () => Shown<WorkshopDialog>()),
		};
		foreach (var (node, room) in rooms) {
			TapMapLabel(node);
			Wait(room, node + " opens");
			RootUI.Instance.CloseAllDialogs();
		}
	}

	[Fact]
	public void TheKingAbdicatesFromTheKingsSeat()
	{
		Alliance alliance = Found("Heirs");
		// Another player asks to join and then claims membership, so the alliance has a second
		// member to hand the crown to.
		game.Server.HandleFor("heir", new WolfServiceReq { requestMembership = new ReqRequestMembership { allianceId = alliance.Id } });
		game.Server.HandleFor("heir", new WolfServiceReq { claimMembership = new ReqClaimMembership { allianceId = alliance.Id } });
		GoToTheMap();
		TapMapLabel("KingSeat/Seat");
		// The bottom button of the king's seat menu lists the members to pick the new king from.
		UICamera.Click(Wait(() => Shown<AllianceRoleSlotContextMenu>(), "the king's seat").transform.Find("Bottom/Button").gameObject);
		SingleLeaderboardDialog pick = Wait(() => Shown<SingleLeaderboardDialog>(), "the members to pick from");
		UICamera.Click(Wait(() => pick.GetComponentsInChildren<LeaderboardItem>().FirstOrDefault(i => i.allianceMember.Clide == "heir"), "the heir").gameObject);
		// The request is checked on the server's records: an abdicate naming "heir" as the new
		// king.
		Assert.True(EngineLoop.RunUntil(() => game.Server.Handled().Any(r => r.abdicate != null && r.abdicate.newKingClide == "heir"), 15), "the crown is handed on");
		LoadMembers(alliance);
		// After a reload, the heir holds the creator's role and the player the default one.
		Assert.Equal(AllianceUtils.GetCreatorRole(), alliance.Members.Find("heir").Role);
		Assert.Equal(AllianceUtils.GetDefaultRole(), Profile.AllianceMembership.Role);
	}

	[Fact]
	public void ViewingTheAllianceChangesNothing()
	{
		Found("Watchers");
		// Counts the player's settings updates among everything the server has handled. sent is
		// taken first, since the server keeps records from earlier tests.
		Func<WolfServiceReq[]> updates = () => game.Server.Handled().Where(r => r.updateAllianceSettings != null).ToArray();
		int sent = updates().Length;
		UICamera.Click(GoToTheMap().transform.Find("BottomLeft/Members").gameObject);
		// The king makes the alliance one by request, in its settings.
		AllianceInfoDialog info = Wait(() => Shown<AllianceInfoDialog>(), "the alliance's members");
		EngineLoop.RunFrames(1);
		UICamera.Click(info.transform.Find("Tabs/Settings").gameObject);
		EngineLoop.RunFrames(1);
		UICamera.Click(info.transform.Find("SettingsPanel/Type/ByRequest").gameObject);
		UICamera.Click(info.transform.Find("Frame/Close").gameObject);
		Assert.True(EngineLoop.RunUntil(() => updates().Length == sent + 1, 15), "the policy is sent");

		// Looked at again, its members and settings are left as they are.
		UICamera.Click(AllianceMapUI.Current.transform.Find("BottomLeft/Members").gameObject);
		UICamera.Click(Wait(() => Shown<AllianceInfoDialog>(), "the alliance's members again").transform.Find("Frame/Close").gameObject);
		EngineLoop.RunUntil(() => false, 1f);
		// Single fails unless exactly one update was sent since sent. Opening the dialog a second
		// time must therefore send nothing, and the one update holds ByRequest.
		Assert.Equal(AllianceTO.AllianceType.ByRequest, updates().Skip(sent).Single().updateAllianceSettings.type);
		Assert.Equal(AllianceTO.AllianceType.ByRequest, Profile.Alliance.Info.Type);
	}

	[Fact]
	public void TheKingApprovesAndDeclinesRequestsToJoinWhereTheMembersAreListed()
	{
		Alliance alliance = Found("Gatekeepers");
		// The settings are changed on the server directly, under the player's own id. The alliance
		// then takes members by request and two players ask.
		game.Server.HandleFor(Profile.Clide, new WolfServiceReq { updateAllianceSettings = new ReqUpdateAllianceSettings { type = AllianceTO.AllianceType.ByRequest } });
		game.Server.HandleFor("asker", new WolfServiceReq { requestMembership = new ReqRequestMembership { allianceId = alliance.Id } });
		game.Server.HandleFor("pleader", new WolfServiceReq { requestMembership = new ReqRequestMembership { allianceId = alliance.Id } });
		UICamera.Click(GoToTheMap().transform.Find("BottomLeft/Members").gameObject);
		// Finds the active request row of a player by its clide and returns that row's child
		// button of the given name.
		Func<string, string, GameObject> answer = (clide, button) => Wait(() => UnityEngine.Object.FindObjectsOfType<AllianceJoinRequestItem>()
			.FirstOrDefault(i => i.gameObject.activeInHierarchy && i.Request.clide == clide), "the request of " + clide).transform.Find(button).gameObject;
		UICamera.Click(answer("asker", "Approve"));
		UICamera.Click(answer("pleader", "Decline"));
		// A decline is also sent as approveMembership, so the wait is for one naming "pleader".
		Assert.True(EngineLoop.RunUntil(() => game.Server.Handled().Any(r => r.approveMembership != null && r.approveMembership.clide == "pleader"), 15), "the answers are sent");
		// The approved member must appear in the members table without a reload.
		Wait(() => Shown<AllianceInfoDialog>().transform.Find("MembersPanel/Table").GetComponentsInChildren<LeaderboardItem>()
			.FirstOrDefault(i => i.GetComponentsInChildren<UILabel>().Any(l => l.text == "asker")), "the member approved is listed at once");
		LoadMembers(alliance);
		Assert.NotNull(alliance.Members.Find("asker"));
		Assert.Null(alliance.Members.Find("pleader"));
		// The declined player's own sync reports the request as Declined.
		Assert.Equal(AllianceMembershipRequestTO.AllianceMembershipStatus.Declined,
			game.Server.HandleFor("pleader", new WolfServiceReq { sync = new ReqSync() }).respSync.player.membershipRequest.status);
	}

	[Fact]
	public void TheShareThatCompletesAProjectShowsItsDialog()
	{
		Alliance alliance = Found("Raisers");
		// Nine shares of the great hall are given by a mate; the player gives the tenth.
		game.Server.HandleFor("raiser", new WolfServiceReq { requestMembership = new ReqRequestMembership { allianceId = alliance.Id } });
		game.Server.HandleFor("raiser", new WolfServiceReq { claimMembership = new ReqClaimMembership { allianceId = alliance.Id } });
		// 4500 gold from the mate and 500 from the player make the 5000 the hall's project takes,
		// its tenth share being 500.
		game.Server.HandleFor("raiser", new WolfServiceReq { contributeToAllianceProject = new ReqContributeToAllianceProject { projectTemplateId = "hall-1", amount = 4500 } });
		Profile.Resources.Add(ResourceType.Gold, 500);
		GoToTheMap();
		TapMapLabel("Hall");
		UICamera.Click(Wait(() => Shown<AllianceProjectContextMenu>(), "the hall on the map").transform.Find("Upgrading/Contribute/Button").gameObject);
		Wait(() => UnityEngine.Object.FindObjectsOfType<AllianceProjectCompleteDialog>()
			.FirstOrDefault(d => d.GetComponentsInChildren<UILabel>().Any(l => l.text == "Great Hall")), "the hall's completion");
		// A completed Great Hall raises the alliance's member limit to 20.
		Assert.Equal(20u, alliance.Members.GetMaxMemberCount());
	}

	[Fact]
	public void ARoleChangeFollowsTheRolesRulesAndOneTheyForbidIsRefused()
	{
		Alliance alliance = Found("Wardens");
		game.Server.HandleFor("squire", new WolfServiceReq { requestMembership = new ReqRequestMembership { allianceId = alliance.Id } });
		game.Server.HandleFor("squire", new WolfServiceReq { claimMembership = new ReqClaimMembership { allianceId = alliance.Id } });
		LoadMembers(alliance);
		// The squire is looked up after LoadMembers, so the reload must have run first.
		AllianceMember squire = alliance.Members.Find("squire");
		AllianceRole lord = Config.Shared.GetAllianceRoleConfigById("Lord");
		AllianceRole king = AllianceUtils.GetCreatorRole();

		// The king may make the member a lord, but not a king (its one seat is full); the member may
		// change nobody.
		Assert.Equal(new[] { king, lord, AllianceUtils.GetDefaultRole() }, Profile.AllianceMembership.GetChangableRolesToMember(squire));
		Assert.False(squire.CanKickOrChangeRole(Profile.AllianceMembership));
		// The member overlay is loaded from Resources and set on the squire. ChangeRoleClicked
		// then shows one button per role in a BasicDialog.
		var overlay = RootUI.AddPrefab<AllianceMemberContextOverlay>(Resources.Load("views/alliance/AllianceMemberContextOverlay"));
		overlay.Set(squire, overlay.transform, Vector3.zero);
		overlay.ChangeRoleClicked();
		GameObject makeLord = Button(AllianceUtils.GetLocalisedRoleSingular(lord));
		// The king's button, labelled with " (FULL)", only has to be there; it is not tapped.
		Button(AllianceUtils.GetLocalisedRoleSingular(king) + " (FULL)");
		UICamera.Click(makeLord);
		Assert.True(EngineLoop.RunUntil(() => game.Server.Handled().Any(r => r.changeRole != null), 15), "the change is sent");
		LoadMembers(alliance);
		Assert.Equal(lord, alliance.Members.Find("squire").Role);

		// Sent anyway, the change to the full seat is refused and the member stays a lord.
		comms.ChangeAllianceRoleCommand.CreateAndEnqueue(squire, king);
		Assert.Contains("not allowed", Wait(() => Shown<BasicDialog>(), "the refusal").Data.Body);
		LoadMembers(alliance);
		Assert.Equal(lord, alliance.Members.Find("squire").Role);
	}

	[Fact]
	public void ANewMottoSetByAnotherKingReachesThePlayerLiveWithItsNextAnswer()
	{
		Alliance alliance = Found("Criers");
		game.Server.HandleFor("crier", new WolfServiceReq { requestMembership = new ReqRequestMembership { allianceId = alliance.Id } });
		game.Server.HandleFor("crier", new WolfServiceReq { claimMembership = new ReqClaimMembership { allianceId = alliance.Id } });
		LoadMembers(alliance);
		// The crown is handed to the crier, so that another king can change the settings.
		comms.AbdicateAllianceRoleCommand.CreateAndEnqueue(alliance.Members.Find("crier"), Profile.AllianceMembership);
		Assert.True(EngineLoop.RunUntil(() => game.Server.Handled().Any(r => r.abdicate != null && r.abdicate.newKingClide == "crier"), 15), "the crown is handed on");

		// The crier keeps the alliance's type and changes only the motto.
		game.Server.HandleFor("crier", new WolfServiceReq { updateAllianceSettings = new ReqUpdateAllianceSettings { type = alliance.Info.Type, motto = "Hear ye" } });
		// This reload is the player's next request. Its answer must bring the new motto into the
		// profile's alliance info.
		LoadMembers(alliance);
		Assert.Equal("Hear ye", Profile.Alliance.Info.Motto);
	}

	[Fact]
	public void ADonationIsRecordedAgainstItsProject()
	{
		Alliance alliance = Found("Builders");
		Profile.Resources.Add(ResourceType.Gold, 1000);
		int gold = Profile.Resources.Get(ResourceType.Gold);

		WorkshopDialog.Show();
		// The workshop's row for the hall's first level, found by the template id of its next
		// status.
		WorkshopDialogProject hall = Wait(() => UnityEngine.Object.FindObjectsOfType<WorkshopDialogProject>().FirstOrDefault(p => p.NextStatus != null && p.NextStatus.Template.id == "hall-1"), "the hall's row");
		UICamera.Click(hall.Button.gameObject);
		Wait(() => Shown<ProjectDialog>(), "the project dialog").OnDonateClicked();

		// The status object is taken before the donation. The same object is checked after the
		// projects reload below.
		AllianceProjectStatus status = alliance.Projects.FindOrCreateStateByTemplateId("hall-1");
		Assert.True(EngineLoop.RunUntil(() => game.Server.Handled().Any(r => r.contributeToAllianceProject != null && r.contributeToAllianceProject.projectTemplateId == "hall-1"), 15), "the donation is sent");
		// 1000 was added, and one donation takes 500 of it.
		Assert.Equal(gold - 500, Profile.Resources.Get(ResourceType.Gold));
		// A share of the project (a tenth of its 5000 gold) earns a diamond, shown in the project's reward dialog once the player leaves the project.
		foreach (var dialog in UnityEngine.Object.FindObjectsOfType<SABaseDialog>()) {
			dialog.Close();
		}
		Wait(() => Shown<AllianceProjectRewardDialog>(), "the donation's reward");
		// The most recent reward is a currency reward of 1.
		Assert.Equal(1, ((CurrencyReward)Profile.Records.RecentRewards.Last().rewardTemplate).resource.amount);
		bool loaded = false;
		// Reloads only "hall-1"; the status taken above must then show the player's 500 as both
		// the total and the player's own line.
		comms.GetAllianceProjectsCommand.Request(alliance, "hall-1", resp => loaded = true, null);
		Assert.True(EngineLoop.RunUntil(() => loaded, 15), "the projects load");
		Assert.Equal(500, status.TotalDonated);
		Assert.Equal(500, status.Donations.Single(d => d.clide == Profile.Clide).donated);
	}

	[Fact]
	public void FindingAnAllianceRecommendsOnesThatTakeThePlayerAndSearchesByThreeLettersOrMore()
	{
		// Another player founds "Rangers", which should be recommended to the player, who is not
		// in it.
		game.Server.HandleFor("ranger", new WolfServiceReq { createAlliance = new ReqCreateAlliance { name = "Rangers" } });
		UICamera.Click(JoinAllianceDialog.Show().transform.Find("Join").gameObject);
		FindAllianceDialog find = Wait(() => Shown<FindAllianceDialog>(), "the find dialog");
		AllianceRecommendedItem recommended = Wait(() => find.GetComponentsInChildren<AllianceRecommendedItem>()
			.FirstOrDefault(i => i.GetComponentsInChildren<UILabel>().Any(l => l.text == "Rangers")), "the recommended alliance");
		// A short pause before the recommended row is tapped.
		EngineLoop.RunUntil(() => false, 0.2f);
		UICamera.Click(recommended.gameObject);
		Assert.Equal("Rangers", Wait(() => Shown<AllianceInfoDialog>(), "its info").ShowingAlliance.Name);

		UICamera.Click(find.transform.Find("Tabs/Search").gameObject);
		UIInput input = find.transform.Find("Search/Input").GetComponent<UIInput>();
		GameObject search = find.transform.Find("Search/SearchButton").gameObject;
		int sent = game.Server.Handled().Count(r => r.findAlliance != null);
		// Two letters: the search button is shown disabled, and a tap on it sends no findAlliance
		// request, so the count stays at sent.
		input.value = "Ra";
		EngineLoop.RunUntil(() => false, 0.5f);
		Assert.False(search.GetComponent<ButtonSymbol>().Enabled);
		UICamera.Click(search);
		EngineLoop.RunUntil(() => false, 0.5f);
		Assert.Equal(sent, game.Server.Handled().Count(r => r.findAlliance != null));

		// Three letters found in the middle of "Rangers" are enough to find it.
		input.value = "ang";
		EngineLoop.RunUntil(() => false, 0.2f);
		UICamera.Click(search);
		Wait(() => find.transform.Find("Search/Table").GetComponentsInChildren<LeaderboardItem>()
			.FirstOrDefault(i => i.GetComponentsInChildren<UILabel>().Any(l => l.text == "Rangers")), "the alliance is found");
	}

	[Fact]
	public void AProjectLevelOpensOnceTheAllianceMeetsItsMembersAndProjectRequirements()
	{
		Alliance alliance = Found("Keepers");
		// Closes every dialog, opens the workshop, taps the keep's first level and, after half a
		// second, returns the body of the BasicDialog on top, or null when none refuses.
		Func<string> refusal = () => {
			foreach (var dialog in UnityEngine.Object.FindObjectsOfType<SABaseDialog>()) {
				dialog.Close();
			}
			WorkshopDialog.Show();
			WorkshopDialogProject keep = Wait(() => UnityEngine.Object.FindObjectsOfType<WorkshopDialogProject>().FirstOrDefault(p => p.NextStatus != null && p.NextStatus.Template.id == "keep-1"), "the keep's row");
			UICamera.Click(keep.Button.gameObject);
			EngineLoop.RunUntil(() => false, 0.5f);
			BasicDialog shown = RootUI.Instance.GetCurrentDialog() as BasicDialog; // above the banner's, raised by the workshop
			return shown == null ? null : shown.Data.Body;
		};
		// With the player as its only member, the keep first asks for members.
		Assert.Equal("Requires 2 kingdom members", refusal());

		// A second member joins; the refusal then names the Great Hall it needs.
		game.Server.HandleFor("mason", new WolfServiceReq { requestMembership = new ReqRequestMembership { allianceId = alliance.Id } });
		game.Server.HandleFor("mason", new WolfServiceReq { claimMembership = new ReqClaimMembership { allianceId = alliance.Id } });
		LoadMembers(alliance);
		Assert.Equal("Requires Great Hall level 1", refusal());

		// The mason gives the hall's full 5000. After the projects reload, nothing refuses and the
		// keep's project opens.
		game.Server.HandleFor("mason", new WolfServiceReq { contributeToAllianceProject = new ReqContributeToAllianceProject { projectTemplateId = "hall-1", amount = 5000 } });
		bool loaded = false;
		comms.GetAllianceProjectsCommand.Request(alliance, null, resp => loaded = true, null);
		Assert.True(EngineLoop.RunUntil(() => loaded, 15), "the projects load");
		Assert.Null(refusal());
		Assert.True(Shown<ProjectDialog>() != null || Shown<AllianceProjectContextMenu>() != null, "the keep's project opens");
	}

	[Fact]
	public void TheKingGivesTheAllianceANewFlag()
	{
		Alliance alliance = Found("Heralds");
		// The flag is set on the client only, so that the creator starts from known parts.
		alliance.Info.Flag = new AllianceFlag { background_id = "flag-red", foreground_id = "flag-blue", emblem_id = "emblem-lion" };
		UICamera.Click(GoToTheMap().transform.Find("BottomLeft/Members").gameObject);
		AllianceInfoDialog info = Wait(() => Shown<AllianceInfoDialog>(), "the alliance's info");
		EngineLoop.RunFrames(1);
		UICamera.Click(info.transform.Find("Tabs/Info").gameObject);
		UICamera.Click(info.transform.Find("InfoPanel/Flag").gameObject);
		FlagCreatorDialog creator = Wait(() => Shown<FlagCreatorDialog>(), "the flag creator");
		// Picks the tower emblem from the creator's palette grid by its id.
		FlagPaletteItem emblem = Wait(() => creator.transform.Find("Image/Grid").GetComponentsInChildren<FlagPaletteItem>().FirstOrDefault(i => i.id == "emblem-tower"), "the tower emblem");
		UICamera.Click(emblem.Button.gameObject);
		UICamera.Click(creator.transform.Find("Confirm").gameObject);
		Assert.True(EngineLoop.RunUntil(() => game.Server.Handled().Any(r => r.setAllianceFlag != null), 15), "the flag is sent");
		Assert.Equal("emblem-tower", alliance.Info.Flag.emblem_id);
		// Another player's search returns the server's copy. Its emblem changed while the
		// background set above stayed.
		AllianceSearchTO found = game.Server.HandleFor("herald", new WolfServiceReq { findAlliance = new ReqFindAlliance { name = "Heralds" } }).findAlliance.allianceSearch.Single();
		Assert.Equal("emblem-tower", found.alliance.flag.emblem_id);
		Assert.Equal("flag-red", found.alliance.flag.background_id);
		// The flags baked on the way leave only live textures for the next bake to draw on.
		foreach (int size in new[] { 128, 256 }) {
			RenderTexture next = RenderTexture.GetTemporary(size, size, 0);
			Assert.False(next == null, "a bake left a destroyed texture in the temporary pool");
			RenderTexture.ReleaseTemporary(next);
		}
	}

	[Fact]
	public void ALeagueChangeMissedWhileAwayIsShownAtTheNextSync()
	{
		// A league change, from 1 to 2, is kept on the server as if missed while the player was
		// away. Its timestamp is the current time in milliseconds.
		game.Server.MissedNotifications.Add(new NotificationTO
		{
			type = NotificationTO.NotificationType.AllianceLeagueChange, timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
			allianceLeagueChange = new AllianceLeagueChangeTO { previousLeague = 1, newLeague = 2 },
		});
		// The restart makes the client sync again, and that sync is what should bring the missed
		// change.
		App.Instance.Restart();
		// The dialog is looked for only once a profile exists after the restart.
		LeagueChangedDialog shown = Wait(() => Session.HasProfile ? Shown<LeagueChangedDialog>() : null, "the league change");
		string[] texts = shown.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
		Assert.Contains("PROMOTION!", texts);
		Assert.Contains(ContestUtils.GetAllianceLeagueName(2), texts);
		// The test waits to be back home before it ends.
		Assert.True(EngineLoop.RunUntil(() => WorldView.Current != null && WorldView.Current.gameObject.activeInHierarchy && !Session.Instance.Scenes.TravellingOrTransitioning, 30), "back home");
	}

	[Fact]
	public void TheAllianceLeaderboardListsTheServersRankingFromTheThroneRoom()
	{
		// Two more alliances are made, so the ranking holds three with the player's own.
		game.Server.HandleFor("pikeman", new WolfServiceReq { createAlliance = new ReqCreateAlliance { name = "Pikes" } });
		game.Server.HandleFor("archer", new WolfServiceReq { createAlliance = new ReqCreateAlliance { name = "Bows" } });
		Alliance alliance = Found("Lancers");
		UICamera.Click(AllianceHubDialog.Show(alliance, null).transform.Find("Leaderboard").gameObject);
		AllianceLeaderboardDialog board = Wait(() => Shown<AllianceLeaderboardDialog>(), "the leaderboard");
		// The server's own ranking of the top three, fetched for another player.
		AllianceSearchTO[] ranked = game.Server.HandleFor("lancer", new WolfServiceReq { leaderboard = new ReqLeaderboard { type = LeaderboardType.AllianceRank, count = 3 } }).leaderboard.leaderboard.allianceItems;
		Assert.Equal(3, ranked.Length);
		for (int i = 0; i < ranked.Length; i++) {
			// Row i must show both its rank, i + 1, and the name of ranked[i]. The lambda captures
			// i but runs only inside Wait, during that same pass of the loop.
			Wait(() => board.GetComponentsInChildren<LeaderboardItem>().FirstOrDefault(row => row.GetComponentsInChildren<UILabel>().Select(l => l.text)
				.Intersect(new[] { (i + 1).ToString(), ranked[i].alliance.name }).Count() == 2), "rank " + (i + 1));
		}
	}

	static GameObject[] Buttons()
	{
		// Only buttons that are active and lie inside a BasicDialog count.
		return UnityEngine.Object.FindObjectsOfType<ButtonSymbol>().Where(b => b.gameObject.activeInHierarchy && b.GetComponentInParent<BasicDialog>() != null)
			.Select(b => b.gameObject).ToArray();
	}

	static GameObject Button(string text)
	{
		// Waits until such a button carries a label of exactly that text.
		return Wait(() => Buttons().FirstOrDefault(b => b.GetComponentsInChildren<UILabel>().Any(l => l.text == text)), "a button " + text);
	}
}

/// <summary>
/// The alliance jobs of a game started offline, with mocked comms, as the host starts it.
/// </summary>
[Collection("Engine")]
public class AllianceOfflineTests : IDisposable
{
	/// <summary>
	/// xUnit builds this class anew for each test, so each one starts its own offline game in its
	/// own data folder. No server is started.
	/// </summary>
	public AllianceOfflineTests()
	{
		EngineLoop.Reset();
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "alliance-offline-tests-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.SetString("OfflineMode", "1");
		Scenes.Start("Main");
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}

	[Fact]
	public void AFreeProjectLevelCompletedWithoutAServerLiftsItsLoadingCover()
	{
		UserProfile profile = Session.Instance.Profile;
		profile.Resources.Add(ResourceType.Premium, 100);
		// 100 premium pays for the founding, as online.
		comms.CreateAllianceCommand.StartCoroutine("Hermits");
		Assert.True(EngineLoop.RunUntil(() => profile.InAlliance, 15), "the alliance is founded");

		WorkshopDialog.Show();
		// Opening the workshop is enough for the banner's free first level to complete, with no
		// server to answer.
		Assert.True(EngineLoop.RunUntil(() => profile.Alliance.Projects.FindOrCreateStateByTemplateId("banner-1").Complete, 15), "the banner is raised");
		// The loading cover shown for it must lift once the level is done.
		Assert.True(EngineLoop.RunUntil(() => !Transition.Transitioning, 15), "the loading cover lifts");
	}
}
