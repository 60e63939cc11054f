using System;
using System.IO;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The general screens, opened in the running game at its home base and worked through their views
/// as a player would (clicks through UICamera), each test on a fresh engine.
/// </summary>
[Collection("Engine")]
public class ScreenTests : IDisposable
{
	/// <summary>
	/// Only set by tests that run online, either through StartAtHome or directly; Dispose shuts it
	/// down when it is not null.
	/// </summary>
	GameServer server;
	/// <summary>
	/// Field initializers run before the constructor body, so this captures the server time offset
	/// before EngineLoop.Reset; PassTime and some tests shift the offset, and Dispose writes this
	/// value back.
	/// </summary>
	readonly long clock = ServerTime.Instance.serverTimeMsOffset;

	/// <summary>
	/// Runs once per test, because xUnit builds a new instance of the class for each one.
	/// </summary>
	public ScreenTests()
	{
		EngineLoop.Reset();
		// A new folder under the temp path per test, named with 32 hex digits from the Guid's "N"
		// format, so saved state from one test is never picked up by the next.
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "screen-tests-" + Guid.NewGuid().ToString("N"));
	}

	/// <summary>
	/// Disposes the server before resetting the engine, then restores the clock offset.
	/// </summary>
	public void Dispose()
	{
		if (server != null) {
			server.Dispose();
		}
		EngineLoop.Reset();
		ServerTime.Instance.serverTimeMsOffset = clock;
	}

	/// <summary>The server's clock moves on (and back after the test).</summary>
	static void PassTime(double seconds)
	{
		// Converts seconds to milliseconds and truncates, so 90.5 seconds moves the clock by 90500
		// ms; the three frames let the game notice the jump.
		ServerTime.Instance.serverTimeMsOffset += (long)(seconds * 1000);
		EngineLoop.RunFrames(3);
	}

	/// <summary>Starts the game (mocked, or online against the server stand-in) and waits for the
	/// home base under its HUD.</summary>
	void StartAtHome(bool online)
	{
		if (online) {
			// Keeps a server that the test already created, as the level-up test does when it
			// queues missed notifications, so what was queued before the start is not lost.
			server = server ?? new GameServer();
			server.Start(0);
			// The client is pointed at whatever port the started server reports back.
			AppConfig.Selected().networkConfig.port = server.Port;
			PlayerPrefs.SetInt("OfflineMode", 0);
		} else {
			PlayerPrefs.SetString("OfflineMode", "1");
		}
		// Launching the main scene begins the login; WaitAtHome then blocks until it has finished.
		Scenes.Start("Main");
		WaitAtHome();
	}

	static void WaitAtHome()
	{
		// Waits up to 60 seconds until a profile exists, the world view is showing that profile's
		// own world rather than another one, the canvas HUD is up and no scene travel or
		// transition is still running.
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& WorldView.Current.HudUi is CanvasHud && !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
		// A condition that never holds makes RunUntil run the engine for the whole second; this
		// idiom is used throughout as a fixed wait so that late start-up work can settle.
		EngineLoop.RunUntil(() => false, 1f);
	}

	/// <summary>A building of the home base's world, of the type.</summary>
	static TileEntity Building(BuildingType type)
	{
		// First throws if the world has no building of that type, which fails the test at this
		// point.
		return Session.Instance.Profile.World.Entities.Entities.First(e => e.Building != null && e.TemplateAsBuilding.type == type);
	}

	/// <summary>Taps the home base's ground at a point of the world.</summary>
	static void TapGround(float x, float y)
	{
		// World x and y are laid onto the ground plane as x and z, at the ground's height, then
		// projected to a screen point for the tap.
		Input.Tap(WorldView.Current.Camera.theCamera.WorldToScreenPoint(new Vector3(x, WorldView.GROUND_OFFSET, y)));
		EngineLoop.RunFrames(3);
	}

	/// <summary>Moves a building in edit mode, entered from the hub: a tap on it (by a corner, off the
	/// shuttle standing on the hangar), then on the ground.</summary>
	static void MoveInEditMode(TileEntity building, float x, float y)
	{
		Click(OpenHub(), "Buttons/EditMode");
		EngineLoop.RunFrames(3);
		// Aims 0.2 in from the building's lower corner; for a building of width 3 centred at x 10,
		// the tap lands at 10 - 1.5 + 0.2 = 8.7.
		TapGround(building.CenterPosition.x - building.TemplateAsBuilding.width / 2f + 0.2f, building.CenterPosition.y - building.TemplateAsBuilding.height / 2f + 0.2f);
		TapGround(x, y);
		// Only x and y are compared, so the building must end up centred exactly on the tapped
		// point.
		Assert.Equal(new Vector2(x, y), new Vector2(building.CenterPosition.x, building.CenterPosition.y));
	}

	/// <summary>
	/// Runs the engine for up to 15 seconds until find returns non-null, and fails with the given
	/// message if it never does.
	/// </summary>
	static T Wait<T>(Func<T> find, string what) where T : class
	{
		T found = null;
		// The lambda stores each result in found, so the value returned is the one that satisfied
		// the wait.
		Assert.True(EngineLoop.RunUntil(() => (found = find()) != null, 15f), what);
		// A few extra frames let the dialog or panel that was found finish setting itself up
		// before the test uses it.
		EngineLoop.RunFrames(3);
		return found;
	}

	static T Current<T>() where T : class
	{
		// Returns null when no RootUI exists yet, and the as-cast also gives null whenever the top
		// dialog is some other type.
		return RootUI.Exists ? RootUI.Instance.GetCurrentDialog() as T : null;
	}

	static T Shown<T>() where T : Component
	{
		// Gives null when no component of that type is on an active object, which suits Wait.
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
	}

	/// <summary>Clicks the child of the dialog (or other object) found by its path of names.</summary>
	static void Click(Component owner, string path)
	{
		// Transform.Find follows slash-separated child names, so "Buttons/Settings" looks for the
		// child Settings under the child Buttons.
		Transform child = owner.transform.Find(path);
		Assert.True(child != null, "no " + path);
		UICamera.Click(child.gameObject);
	}

	/// <summary>Closes the dialogs the start may have queued (such as naming the player).</summary>
	static void CloseStartDialogs()
	{
		// The first wait lets queued dialogs appear before they are closed, and the second lets
		// the close finish.
		EngineLoop.RunUntil(() => false, 1f);
		RootUI.Instance.CloseAllDialogs();
		EngineLoop.RunUntil(() => false, 1f);
	}

	[Fact]
	public void TheHubMenuOpensFromTheHomeHud()
	{
		StartAtHome(false);
		CloseStartDialogs();

		var hud = (CanvasHud)WorldView.Current.HudUi;
		// The Hub button is found by object name among the HUD's ButtonSymbols, in the same way
		// OpenHub does it.
		UICamera.Click(hud.GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Hub").gameObject);

		HubDialog hub = Wait(() => Current<HubDialog>(), "the hub menu did not open");
		Assert.True(hub.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ThePlayerButtonOfTheHomeHudOpensThePlayersFlag()
	{
		StartAtHome(false);
		CloseStartDialogs();

		Click((CanvasHud)WorldView.Current.HudUi, "CanvasUI/Player");

		Wait(() => Shown<FlagCreatorDialog>(), "the player's panel did not open");
	}

	[Fact]
	public void ASentPromoCodeShowsTheServersResult()
	{
		StartAtHome(true);
		CloseStartDialogs();
		// The count is taken after start-up, so the Skip in the assertion looks only at requests
		// sent from the entry dialog onward.
		int asked = server.Handled().Count;

		PromoCodeEntryDialog entry = OpenPromoCodeEntry();
		entry.transform.Find("Code").GetComponent<UIInput>().value = "SPRING";
		Click(entry, "Submit");

		PromoCodeErrorDialog error = Wait(() => Current<PromoCodeErrorDialog>(), "no promo code result shown");
		Assert.Single(server.Handled().Skip(asked), r => r.redeemPromoCode != null && r.redeemPromoCode.code == "SPRING");
		Assert.Equal(Lang.Tran("promocode-error-invalidcode"), error.transform.Find("Reason").GetComponent<UILabel>().text);
		// After an error result the Submit button must be visible again.
		Assert.True(entry.transform.Find("Submit").gameObject.activeSelf, "the code can be sent again");
	}

	[Fact]
	public void AnEmptyPromoCodeSendsNothing()
	{
		StartAtHome(true);
		CloseStartDialogs();

		PromoCodeEntryDialog entry = OpenPromoCodeEntry();
		// The count is taken after the dialog has opened, so only requests caused by the submit
		// itself are checked.
		int asked = server.Handled().Count;
		// A code of spaces alone counts as empty.
		entry.transform.Find("Code").GetComponent<UIInput>().value = "   ";
		Click(entry, "Submit");
		// Three seconds give any request that was sent time to arrive before the assertions.
		EngineLoop.RunUntil(() => false, 3f);

		Assert.DoesNotContain(server.Handled().Skip(asked), r => r.redeemPromoCode != null);
		// The entry dialog is still the top dialog, and its loading indicator was never left on.
		Assert.Same(entry, Current<PromoCodeEntryDialog>());
		Assert.False(entry.transform.Find("Loading").gameObject.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ANewPlayerIsAskedForANameAndNamedWithARandomOne(bool online)
	{
		// There is no CloseStartDialogs call here, because the naming dialog that the start queues
		// is the one under test.
		StartAtHome(online);
		// The profile is captured before naming, so the assertion checks that this same object
		// received the name.
		UserProfile profile = Session.Instance.Profile;
		NamePlayerDialog dialog = Wait(() => Current<NamePlayerDialog>(), "a new player was not asked for a name");
		EngineLoop.RunUntil(() => false, 0.5f);

		Click(dialog, "Random");
		string name = dialog.input.value;
		// Two capitalised words separated by one space, such as "Red Fox".
		Assert.Matches("^[A-Z][a-z]+ [A-Z][a-z]+$", name);
		Click(dialog, "Confirm");
		EngineLoop.RunUntil(() => false, 1f);

		Assert.Equal(name, profile.Name);
		// Confirming must also close the dialog.
		Assert.Null(Current<NamePlayerDialog>());
	}

	[Fact]
	public void ATooltipShowsItsText()
	{
		StartAtHome(false);
		CloseStartDialogs();

		// A press on a building panel's stats (the outpost's) shows them in the stat tooltip.
		TileWorld.Primary.Editor.Select(Session.Instance.Profile.World.Entities.Entities.First(e => e.Building != null && e.Building.TemplateAsBuilding.type == BuildingType.TroopOutpost));
		CanvasContextUpgrade panel = Wait(() => ((CanvasHud)WorldView.Current.HudUi).ContextMenu.Panel as CanvasContextUpgrade, "no building panel");
		// The first stat bar is the one whose title must appear in the tooltip.
		StatBarSymbol bar = panel.StatBars[0];
		Assert.True(bar.gameObject.activeSelf, "no stat bar shown");
		// Set to stand above the stats, as an anchor's position is set in its view.
		panel.StatsTooltip.Position = TooltipAnchor.TooltipPosition.AboveLeft;
		// Clicking the Stats object counts as the press that shows the tooltip.
		UICamera.Click(panel.transform.Find("Stats").gameObject);
		EngineLoop.RunUntil(() => false, 0.5f);

		Tooltip tooltip = Wait(() => Shown<Tooltip>(), "no tooltip shown");
		// The visible tooltip must be the same instance the anchor reports as displayed.
		Assert.Same(tooltip, panel.StatsTooltip.DisplayedTooltip);
		Assert.Equal("Stats", tooltip.Title.text);
		Assert.Contains(bar.Title, tooltip.Desc.text);
		// The tooltip is parented under a TooltipOverlay.
		Assert.NotNull(tooltip.GetComponentInParent<TooltipOverlay>());
		Transform root = RootUI.Instance.transform;
		// Both bounds are measured relative to the root UI, and the tooltip's lowest edge must not
		// be below the stats anchor's highest edge.
		Assert.True(NGUIMath.CalculateRelativeWidgetBounds(root, tooltip.transform).min.y >= NGUIMath.CalculateRelativeWidgetBounds(root, panel.StatsTooltip.transform).max.y, "the tooltip is not above the stats");
	}

	/// <summary>Opens the promo code entry from the hub's settings.</summary>
	static PromoCodeEntryDialog OpenPromoCodeEntry()
	{
		// Goes from hub to settings to promo code, waiting for each dialog before clicking inside
		// it.
		Click(OpenHub(), "Buttons/Settings");
		Click(Wait(() => Current<SettingsDialog>(), "the settings did not open"), "Buttons/PromoCode");
		return Wait(() => Current<PromoCodeEntryDialog>(), "the promo code entry did not open");
	}

	/// <summary>Opens the hub menu from the home HUD's button.</summary>
	static HubDialog OpenHub()
	{
		var hud = (CanvasHud)WorldView.Current.HudUi;
		UICamera.Click(hud.GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Hub").gameObject);
		return Wait(() => Current<HubDialog>(), "the hub menu did not open");
	}

	[Fact]
	public void TheSettingsSwitchMusicAndLeadToContactUs()
	{
		StartAtHome(false);
		CloseStartDialogs();
		Click(OpenHub(), "Buttons/Settings");
		SettingsDialog settings = Wait(() => Current<SettingsDialog>(), "the settings did not open");
		// The setting is read before the click, so the test works whichever way music starts.
		bool music = Sound.MusicEnabled;

		Click(settings, "Buttons/Music");
		// Checked with no wait, so the toggle has to happen inside the click itself.
		Assert.Equal(!music, Sound.MusicEnabled);
		Click(settings, "Buttons/ContactUs");

		ContactUsDialog contact = Wait(() => Current<ContactUsDialog>(), "contact us did not open");
		// The contact page's player info must contain the profile's clide.
		Assert.Contains(Session.Instance.Profile.Clide, contact.transform.Find("PlayerInfo").GetComponent<UILabel>().text);
		// A destroyed Unity object compares equal to null, so a settings dialog that was destroyed
		// passes as well as one that is only inactive.
		Assert.False(settings != null && settings.gameObject.activeInHierarchy, "the settings stay open");
	}

	[Fact]
	public void AnInfoDialogPagesForwardAndBack()
	{
		StartAtHome(false);
		CloseStartDialogs();
		Click(OpenHub(), "Buttons/HowToPlay");
		InfoDialog first = Wait(() => Current<InfoDialog>(), "the first page did not open");
		EngineLoop.RunUntil(() => false, 0.5f);
		// The first page has no Prev button.
		Assert.False(first.PrevButton.activeSelf);

		Click(first, "Next");
		// Each page is a separate InfoDialog, so the wait holds until the top dialog is a
		// different instance from the page it came from.
		InfoDialog second = Wait(() => Current<InfoDialog>() != first ? Current<InfoDialog>() : null, "no second page");
		EngineLoop.RunUntil(() => false, 0.5f);
		Assert.Equal("Train your troops", second.transform.Find("Frame/Title").GetComponent<UILabel>().text);
		Assert.True(second.PrevButton.activeSelf && second.NextButton.activeSelf);

		Click(second, "Prev");
		InfoDialog back = Wait(() => Current<InfoDialog>() != second ? Current<InfoDialog>() : null, "no way back");
		Assert.Equal("Build your base", back.transform.Find("Frame/Title").GetComponent<UILabel>().text);
		// Only one InfoDialog may be active in the end, so earlier pages must not stay open under
		// the new one.
		Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<InfoDialog>().Count(d => d.gameObject.activeInHierarchy));
	}

	/// <summary>A first device links the Game Center account to its player (whose clide is given
	/// out); a second device, with Game Center turned on, signs in with it and is offered both
	/// players, its own first.</summary>
	ProfileConflictProfile[] StartInAProfileConflict(out string first)
	{
		// The first device signs in with the social id set, which ties that id to the player it
		// creates.
		DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.LoginEnabled;
		PlayerPrefs.SetString("SocialId_GameCenter", "gc-player");
		StartAtHome(true);
		// The first player's clide is handed back for the test that switches to it.
		first = Session.Instance.Profile.Clide;
		Assert.Null(Current<ProfileConflictDialog>());
		// A reset plus a new data folder stands for a second device that has no saved profile.
		EngineLoop.Reset();
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "screen-tests-" + Guid.NewGuid().ToString("N"));
		// The social settings and online mode are set again on the fresh engine before the second
		// start.
		DeviceSettings.GameCenterStatus = DeviceSettings.SocialStatus.LoginEnabled;
		PlayerPrefs.SetString("SocialId_GameCenter", "gc-player");
		PlayerPrefs.SetInt("OfflineMode", 0);
		Scenes.Start("Main");
		// Found with FindObjectOfType rather than through the current dialog.
		ProfileConflictDialog choice = Wait(() => UnityEngine.Object.FindObjectOfType<ProfileConflictDialog>(), "no conflict choice shown");
		ProfileConflictProfile[] rows = choice.GetComponentsInChildren<ProfileConflictProfile>();
		// The second device must be offered exactly two players.
		Assert.Equal(2, rows.Length);
		return rows;
	}

	/// <summary>Chooses the player of a conflict's row, and confirms it.</summary>
	static void ChooseInTheConflict(ProfileConflictProfile row)
	{
		// Two clicks are needed: Choose on the row, then Choose on the profile shown in the
		// confirmation dialog.
		Click(row, "Choose");
		ProfileConflictConfirmDialog confirm = Wait(() => Current<ProfileConflictConfirmDialog>(), "no confirmation shown");
		Click(confirm.GetComponentInChildren<ProfileConflictProfile>(), "Choose");
	}

	[Fact]
	public void ChoosingTheCurrentProfileInAConflictResolvesItWithoutRestart()
	{
		// rows[0] is the second device's own player.
		ProfileConflictProfile[] rows = StartInAProfileConflict(out _);
		// The clide in use on the second device; keeping that player must leave it unchanged.
		string clide = Session.Instance.Profile.Clide;

		ChooseInTheConflict(rows[0]);

		// Both the conflict dialog and its confirmation must close within 15 seconds.
		Assert.True(EngineLoop.RunUntil(() => Current<ProfileConflictDialog>() == null && Current<ProfileConflictConfirmDialog>() == null, 15f), "the conflict dialogs stay open");
		Assert.Null(Session.Instance.ProfileConflicts);
		// Once the conflict is resolved, the login is recorded as by device.
		Assert.Equal(com.torvinex.rpc.userservice.LoginBy.DEVICE, DeviceSettings.AuthLoginBy);
		Assert.Equal(clide, Session.Instance.Profile.Clide);
		Assert.True(Session.Instance.Network.IsOnline());
	}

	[Fact]
	public void ChoosingTheOtherProfileInAConflictRestartsSignedInAsIt()
	{
		// first is the clide of the player made on the first device, which is offered as rows[1].
		ProfileConflictProfile[] rows = StartInAProfileConflict(out string first);

		ChooseInTheConflict(rows[1]);

		// Waits up to 60 seconds for a restart that ends at home, signed in as the first device's
		// player.
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && Session.Instance.Profile.Clide == first && WorldView.Current != null
			&& WorldView.Current.HudUi is CanvasHud && !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "not signed in as the other player");
		// Two more seconds, after which no conflict dialog may have come back.
		EngineLoop.RunUntil(() => false, 2f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<ProfileConflictDialog>());
	}

	/// <summary>Selects a building of the home base with a next level and no work, which opens its
	/// panel in the context menu.</summary>
	static CanvasContextUpgrade SelectUpgradableBuilding(out EntityBuilding building)
	{
		EntityBuilding found = null;
		// The callback returns true for every building, and the found == null check keeps the
		// first match.
		Session.Instance.Profile.World.Entities.ForEachTargetableBuilding(b => {
			// Only a building that is idle and has a next level taking over 60 seconds is picked,
			// so there is more than a minute of countdown left to check.
			if (found == null && !b.WorkInProgress && b.FindNextLevel() != null && b.FindNextLevel().upgradeSecs > 60) {
				found = b;
			}
			return true;
		});
		Assert.NotNull(found);
		building = found;
		TileWorld.Primary.Editor.Select(found.Entity);
		// Selecting the entity is what opens the upgrade panel in the HUD's context menu.
		return Wait(() => ((CanvasHud)WorldView.Current.HudUi).ContextMenu.Panel as CanvasContextUpgrade, "no building panel");
	}

	/// <summary>Starts the upgrade of a building from its panel, the cost paid in gold given for it.</summary>
	static CanvasContextUpgrade StartUpgradeFromThePanel(out EntityBuilding building)
	{
		CanvasContextUpgrade panel = SelectUpgradableBuilding(out building);
		// Single throws unless the next level has exactly one cost, so such a building is required
		// here.
		Resource cost = building.FindNextLevel().costs.Single();
		// The cost is granted first so the upgrade is affordable, and the balance is read after
		// the grant.
		Session.Instance.Profile.Resources.Add(cost);
		int gold = Session.Instance.Profile.Resources.Get(cost.type);
		// The button's amount label must show the cost formatted by AddCommasToNumber.
		Assert.Equal(StringUtils.AddCommasToNumber(cost.amount), panel.transform.Find("Upgrade/Costs/OneCost/Cost/Amount").GetComponent<UILabel>().text);
		Click(panel, "Upgrade/Costs/OneCost");
		EngineLoop.RunUntil(() => false, 1f);
		Assert.True(building.WorkInProgress, "the upgrade did not start");
		// The balance must drop by exactly the cost, no more and no less.
		Assert.Equal(gold - cost.amount, Session.Instance.Profile.Resources.Get(cost.type));
		return panel;
	}

	[Fact]
	public void AnUpgradeCountsDownAndOnceDoneFinishesFreeIntoTheUpgradeCompleteDialog()
	{
		StartAtHome(false);
		CloseStartDialogs();
		CanvasContextUpgrade panel = StartUpgradeFromThePanel(out EntityBuilding building);
		// Both templates are read while the upgrade is still running, before the building changes
		// level.
		BuildingTemplate old = building.TemplateAsBuilding, next = building.FindNextLevel();
		Countdown countdown = panel.GetComponentInChildren<Countdown>();
		UILabel time = countdown.transform.Find("Label").GetComponent<UILabel>();
		// The label's text must equal the friendly form of the countdown's own remaining time.
		Assert.Equal(DateUtils.CreateFriendlyTimeSpanString(countdown.TimeRemaining), time.text);
		// With upgradeSecs of 120, for example, the remaining time must lie between 115 and 120
		// seconds.
		Assert.InRange(countdown.TimeRemaining.TotalSeconds, next.upgradeSecs - 5, next.upgradeSecs);

		// The server's clock moves past the finish (and back at the end, for the tests after).
		long offset = ServerTime.Instance.serverTimeMsOffset;
		// Moves the clock one second past the countdown's end.
		ServerTime.Instance.serverTimeMsOffset += (long)countdown.TimeRemaining.TotalMilliseconds + 1000;
		try {
			EngineLoop.RunFrames(3);
			Assert.True(countdown.IsFinished);
			// Once the work has finished, the free NoCost button replaces the paid OneCost button.
			Assert.True(panel.transform.Find("Upgrade/Costs/NoCost").gameObject.activeSelf, "no free finish offered");
			Assert.False(panel.transform.Find("Upgrade/Costs/OneCost").gameObject.activeSelf);
			int diamonds = Session.Instance.Profile.Resources.Get(ResourceType.Premium);
			Click(panel, "Upgrade/Costs/NoCost");

			UpgradedBuildingDialog done = Wait(() => Current<UpgradedBuildingDialog>(), "no upgrade-complete dialog");
			// Finishing for free must not change the diamond balance.
			Assert.Equal(diamonds, Session.Instance.Profile.Resources.Get(ResourceType.Premium));
			// The portrait panels show the old and the new level (as power levels).
			Assert.Equal(old.level.ToString(), done.transform.Find(old.id + "/Level").GetComponent<UILabel>().text);
			Assert.Equal(next.level.ToString(), done.transform.Find(next.id + "/Level").GetComponent<UILabel>().text);
		} finally {
			// Restores the offset even when an assertion above fails.
			ServerTime.Instance.serverTimeMsOffset = offset;
		}
	}

	/// <summary>Starts the upgrade of the building whose next level costs two resources (the
	/// outpost) from its panel, both given for it: the button shows both and the upgrade spends both.</summary>
	static CanvasContextUpgrade StartTwoCostUpgrade(out EntityBuilding building)
	{
		EntityBuilding found = null;
		Session.Instance.Profile.World.Entities.ForEachTargetableBuilding(b => {
			// The first building with a next level costing exactly two resources is picked.
			if (found == null && b.FindNextLevel() != null && b.FindNextLevel().costs.Length == 2) {
				found = b;
			}
			return true;
		});
		Assert.NotNull(found);
		building = found;
		Resource[] costs = found.FindNextLevel().costs;
		// This opens the panel with a tap on the building's centre, where SelectUpgradableBuilding
		// selects through the editor.
		TapGround(found.Entity.CenterPosition.x, found.Entity.CenterPosition.y);
		CanvasContextUpgrade panel = Wait(() => ((CanvasHud)WorldView.Current.HudUi).ContextMenu.Panel as CanvasContextUpgrade, "no building panel");
		// With two costs, the single-cost button must be hidden.
		Assert.False(panel.transform.Find("Upgrade/Costs/OneCost").gameObject.activeSelf);
		int[] had = new int[2];
		for (int i = 0; i < 2; i++) {
			// The two amounts sit under Cost1 and Cost2, in the same order as the template's costs
			// array.
			Assert.Equal(StringUtils.AddCommasToNumber(costs[i].amount), panel.transform.Find("Upgrade/Costs/TwoCost/Cost" + (i + 1) + "/Amount").GetComponent<UILabel>().text);
			Session.Instance.Profile.Resources.Add(costs[i]);
			// Each balance is read after its grant, so the check after the click measures only
			// what the upgrade spent.
			had[i] = Session.Instance.Profile.Resources.Get(costs[i].type);
		}
		Click(panel, "Upgrade/Costs/TwoCost");
		EngineLoop.RunUntil(() => false, 1f);
		Assert.True(found.WorkInProgress, "the upgrade did not start");
		for (int i = 0; i < 2; i++) {
			Assert.Equal(had[i] - costs[i].amount, Session.Instance.Profile.Resources.Get(costs[i].type));
		}
		return panel;
	}

	[Fact]
	public void AnUpgradeCostingTwoResourcesShowsBothSpendsBothSendsADroneAndEndsInItsBuildingsDialog()
	{
		StartAtHome(false);
		CloseStartDialogs();
		CanvasContextUpgrade panel = StartTwoCostUpgrade(out EntityBuilding outpost);
		// The castle's builder drone flies over to the work.
		TileEntity drone = TileWorld.Primary.Entities.Entities.Single(e => e.FindComponent<DroneNav>() != null);
		// The drone counts as arrived when its centre is within 0.1 of the outpost's centre,
		// waiting up to 15 seconds.
		Assert.True(EngineLoop.RunUntil(() => Vector2.Distance(drone.CenterPosition, outpost.Entity.CenterPosition) < 0.1f, 15f), "no drone flew to the work");

		// Skipped, the outpost's upgrade ends in its own upgrade-complete dialog.
		Session.Instance.Profile.Resources.Add(ResourceType.Premium, 100);
		Click(panel, "Upgrade/Costs/OneCost");
		UpgradedBuildingDialog done = Wait(() => Current<UpgradedBuildingDialog>(), "no upgrade-complete dialog");
		// The new level's portrait, named outpost-2, must show level 2.
		Assert.Equal("2", done.transform.Find("outpost-2/Level").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TheSpaceBridgeIsChargedFromItsPanelForTheChargesCost()
	{
		StartAtHome(false);
		CloseStartDialogs();
		TileEntity bridge = Building(BuildingType.SpaceBridge);
		// The cost of the first charge, which must be a single resource.
		Resource cost = bridge.TemplateAsBuilding.charges[0].costs.Single();
		Session.Instance.Profile.Resources.Add(cost);
		int had = Session.Instance.Profile.Resources.Get(cost.type);

		TapGround(bridge.CenterPosition.x, bridge.CenterPosition.y);
		CanvasCtxChargable panel = Wait(() => Shown<CanvasCtxChargable>(), "no charge panel");
		// Unlike the upgrade panel, this amount is plain ToString with no comma formatting.
		Assert.Equal(cost.amount.ToString(), panel.transform.Find("Boost/Cost/Amount").GetComponent<UILabel>().text);
		Click(panel, "Boost");
		EngineLoop.RunUntil(() => false, 1f);

		// One boost click gives one charge.
		Assert.Equal(1, bridge.FindComponent<EntityBuildingCharges>().Charges);
		Assert.Equal(had - cost.amount, Session.Instance.Profile.Resources.Get(cost.type));
		// The panel must switch to its Charged view.
		Assert.True(panel.transform.Find("Charged").gameObject.activeSelf, "the charge is not shown");
	}

	[Fact]
	public void PayingToSkipAnUpgradeSpendsDiamondsAndFinishesIt()
	{
		StartAtHome(false);
		CloseStartDialogs();
		CanvasContextUpgrade panel = StartUpgradeFromThePanel(out EntityBuilding building);
		int level = building.TemplateAsBuilding.level;
		Session.Instance.Profile.Resources.Add(ResourceType.Premium, 100);
		int diamonds = Session.Instance.Profile.Resources.Get(ResourceType.Premium);
		// Must be positive, which means the skip actually costs diamonds.
		int skip = building.GetSkipWorkCost();
		Assert.True(skip > 0);
		// While work is running, the OneCost button shows the skip cost in place of the upgrade
		// cost.
		Assert.Equal(skip.ToString(), panel.transform.Find("Upgrade/Costs/OneCost/Cost/Amount").GetComponent<UILabel>().text);

		Click(panel, "Upgrade/Costs/OneCost");

		Wait(() => Current<UpgradedBuildingDialog>(), "no upgrade-complete dialog");
		Assert.Equal(diamonds - skip, Session.Instance.Profile.Resources.Get(ResourceType.Premium));
		Assert.False(building.WorkInProgress);
		// After levelling, the building may have been replaced by another entity, so ReplacedBy is
		// read when it is set and the original entity otherwise.
		Assert.Equal(level + 1, (building.ReplacedBy ?? building.Entity).Building.TemplateAsBuilding.level);

		// A building with no dialog of its own (the hangar, once built) gets the default one: its stats in bars, from none.
		EntityBuilding hangar = Session.Instance.Profile.World.Entities.Entities.First(e => e.Building != null && e.Building.TemplateAsBuilding.type == BuildingType.Shuttle).Building;
		// IsType both checks the type of the dialog and returns it cast to that type.
		UpgradedDefaultDialog built = Assert.IsType<UpgradedDefaultDialog>(UpgradedBuildingDialog.ShowForBuilding(hangar));
		EngineLoop.RunFrames(3);
		StatBarSymbol bar = built.transform.Find("Stats/Bar1").GetComponent<StatBarSymbol>();
		Assert.True(bar.gameObject.activeSelf && bar.Title.Length > 0, "no stat shown");
		// The bar's displayed value starts at 0 while its secondary value holds the template's hp.
		Assert.Equal(0f, bar.DisplayedMainValue);
		Assert.Equal(hangar.TemplateAsBuilding.hp, bar.SecondaryValue);
	}

	[Fact]
	public void TheSideBarLocksWhileABuildingsMenuIsOpenOrTheBaseIsEdited()
	{
		StartAtHome(false);
		CloseStartDialogs();
		var hud = (CanvasHud)WorldView.Current.HudUi;
		// Nothing is selected yet, so the side bar starts unlocked.
		Assert.False(SideBar.Current.Locked);

		SelectUpgradableBuilding(out EntityBuilding building);
		Assert.True(SideBar.Current.Locked);
		// While the building's panel is open, the top-left part of the player HUD is hidden.
		Assert.False(hud.PlayerHud.TopLeft.activeSelf);
		// Back closes the context menu, and the side bar unlocks again.
		Click(hud.ContextMenu, "Back");
		Assert.False(hud.ContextMenu.Opened);
		Assert.False(SideBar.Current.Locked);

		// Entering edit mode from the HUD locks the side bar once more.
		hud.StartEditModeClicked();
		Assert.True(SideBar.Current.Locked);
	}

	[Fact]
	public void AFinishedAndASkippedUpgradeAndAMoveOutlastARestart()
	{
		StartAtHome(false);
		CloseStartDialogs();
		CanvasContextUpgrade panel = StartUpgradeFromThePanel(out EntityBuilding castle);
		// Moves the clock one second past the upgrade's remaining time, so the free finish is
		// offered.
		PassTime(castle.GetTimeRemainingToFinish().TotalSeconds + 1);
		Click(panel, "Upgrade/Costs/NoCost");
		Wait(() => Current<UpgradedBuildingDialog>(), "the castle's upgrade did not finish");
		// Dialogs are closed before each next step so that they do not block the taps that follow.
		RootUI.Instance.CloseAllDialogs();
		// The outpost's two-cost upgrade is started and then skipped with diamonds.
		panel = StartTwoCostUpgrade(out _);
		Session.Instance.Profile.Resources.Add(ResourceType.Premium, 100);
		Click(panel, "Upgrade/Costs/OneCost");
		Wait(() => Current<UpgradedBuildingDialog>(), "the outpost's upgrade was not skipped");
		RootUI.Instance.CloseAllDialogs();
		TileEntity hangar = Building(BuildingType.Shuttle);
		// The hangar's move goes through edit mode.
		MoveInEditMode(hangar, 14.5f, 8.5f);
		// The balance is recorded after all the spending, so the restart must keep it exactly.
		int premium = Session.Instance.Profile.Resources.Get(ResourceType.Premium);

		// Restarting the app reloads from saved state, and everything below must have been kept.
		App.Instance.Restart();
		WaitAtHome();
		// The castle has to end at level 2 and the outpost at outpost-2.
		Assert.Equal(2, Session.Instance.Profile.CastleLevel);
		Assert.Equal("outpost-2", Building(BuildingType.TroopOutpost).TemplateAsBuilding.id);
		Assert.Equal(new Vector3(14.5f, 8.5f, 0f), Building(BuildingType.Shuttle).CenterPosition);
		Assert.Equal(premium, Session.Instance.Profile.Resources.Get(ResourceType.Premium));
	}

	[Fact]
	public void EditModeEndsByItsButtonSendingTheMoves()
	{
		StartAtHome(true);
		CloseStartDialogs();
		var hud = (CanvasHud)WorldView.Current.HudUi;
		TileEntity outpost = Building(BuildingType.TroopOutpost);
		MoveInEditMode(outpost, 30, 14);
		// Edit mode hides the base's normal canvas UI.
		Assert.False(hud.CanvasUI.activeSelf);
		// Counted after the move, so the check finds the move request that Done sends.
		int asked = server.Handled().Count;

		Click(hud, "EditModeUI/Done");
		Assert.True(hud.CanvasUI.activeSelf && !hud.EditModeUI.activeSelf, "the base's HUD is not back");
		// Done must send an edit request within 15 seconds.
		Assert.True(EngineLoop.RunUntil(() => server.Handled().Skip(asked).Any(r => r.editVillage != null), 15f), "no moves sent");
		MoveBuildingTO move = server.Handled().Skip(asked).Single(r => r.editVillage != null).editVillage.moveBuildings.Single();
		// The request must hold exactly one move: the outpost's id and its new x and y.
		Assert.Equal(new[] { outpost.Id, 30, 14 }, new[] { move.buildingId, move.x, move.y });
	}

	[Fact]
	public void AGoldMineBoughtInTheShopIsPlacedPaidKeptAndCounted()
	{
		StartAtHome(false);
		CloseStartDialogs();
		BuildingTemplate mine = Config.Shared.GetBuildingById("goldmine-1");
		// The mine's costs are granted first, and gold is read after the grant.
		Session.Instance.Profile.Resources.Add(mine.costs);
		int gold = Session.Instance.Profile.Resources.Get(ResourceType.Gold);
		UICamera.Click(((CanvasHud)WorldView.Current.HudUi).transform.Find("CanvasUI/Shop").gameObject);
		// The shop's Buildings category is picked by the text of its title label.
		UICamera.Click(Wait(() => UnityEngine.Object.FindObjectsOfType<ShopDialogCategory>()
			.FirstOrDefault(c => c.gameObject.activeInHierarchy && c.transform.Find("Title").GetComponent<UILabel>().text == "Buildings"), "no shop").gameObject);
		UICamera.Click(Wait(() => Shown<ShopCategoryDialogItem>(), "the gold mine's shop item").gameObject);
		WorldEditor editor = TileWorld.Primary.Editor;
		// Choosing the item must start placement with the mine's template within 5 seconds.
		Assert.True(EngineLoop.RunUntil(() => editor.PlacingTemplate == mine, 5f), "no placement started");
		// While it is being placed, exactly one entity with the mine's template is in the world.
		TileEntity shown = Session.Instance.Profile.World.Entities.Entities.Single(e => e.TemplateAsBuilding == mine);

		TapGround(30, 14);
		// The tap moves the preview so that it is centred on the tapped point.
		Assert.Equal(new Vector3(30, 14, 0), shown.CenterPosition);
		Click((CanvasHud)WorldView.Current.HudUi, "EditModeUI/Placement/Confirm");
		// Confirming the placement leaves edit mode.
		Assert.False(editor.EditMode);
		// Removed entities are left out, so one live mine must remain.
		TileEntity placed = Session.Instance.Profile.World.Entities.Entities.Single(e => e.TemplateAsBuilding == mine && !e.IsRemoved);
		// The mine must be under construction and have a positive id.
		Assert.True(placed.Building.BeingBuilt && placed.Id > 0);
		Assert.Equal(gold - mine.costs[0].amount, Session.Instance.Profile.Resources.Get(ResourceType.Gold));
		// The placed mine is counted under its upgrade path.
		Assert.Equal(1, TileWorldUtils.CountBuildingsByUpgradePath(Session.Instance.Profile.World, "goldmine"));

		App.Instance.Restart();
		WaitAtHome();
		// After a restart, the mine is still at the place where it was put.
		Assert.Equal(new Vector3(30, 14, 0), Session.Instance.Profile.World.Entities.Entities.Single(e => e.TemplateAsBuilding == mine).CenterPosition);
	}

	[Fact]
	public void OnlineTheUpgradePanelShowsTheStartedUpgradeAtOnce()
	{
		StartAtHome(true);
		CloseStartDialogs();
		CanvasContextUpgrade panel = StartUpgradeFromThePanel(out EntityBuilding building);
		// Online, the button must show the skip cost as soon as the upgrade has started.
		Assert.Equal(building.GetSkipWorkCost().ToString(), panel.transform.Find("Upgrade/Costs/OneCost/Cost/Amount").GetComponent<UILabel>().text);
		// The countdown must be visible at once, too.
		Assert.True(panel.GetComponentInChildren<Countdown>().gameObject.activeInHierarchy, "no countdown shown");
	}

	[Fact]
	public void AValidEmailIsAskedForBeforeTheOnlineLoginThenTheGameRestartsIntoIt()
	{
		// The flag is turned on for this test only, and the finally block turns it off again.
		GameFeatures.Instance.Features_AskEmailAccess = true;
		try {
			// The server is started here without StartAtHome, because the email dialog comes
			// before any profile exists.
			server = new GameServer();
			server.Start(0);
			AppConfig.Selected().networkConfig.port = server.Port;
			PlayerPrefs.SetInt("OfflineMode", 0);
			Scenes.Start("Main");
			EmailAccessDialog dialog = Wait(() => Current<EmailAccessDialog>(), "no email asked for");
			Assert.False(Session.HasProfile);

			dialog.transform.Find("Email").GetComponent<UIInput>().value = "not-an-email";
			EngineLoop.RunFrames(2);
			// An invalid address leaves the Submit button disabled.
			Assert.False(dialog.transform.Find("Submit").GetComponent<ButtonSymbol>().Enabled);
			Click(dialog, "Submit");
			// Clicking the disabled button records nothing.
			Assert.False(EmailAccessDialog.EnteredBefore);

			// A well-formed address padded with spaces is accepted.
			dialog.transform.Find("Email").GetComponent<UIInput>().value = " player@example.com ";
			EngineLoop.RunFrames(2);
			Click(dialog, "Submit");
			Assert.True(EmailAccessDialog.EnteredBefore);
			// After the submit, the online login must produce a profile within 60 seconds.
			Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && Session.Instance.Network.IsOnline(), 60f), "the online login did not follow");
		} finally {
			GameFeatures.Instance.Features_AskEmailAccess = false;
		}
	}

	[Fact]
	public void AnAllianceReportedFromItsInfoReachesTheServer()
	{
		StartAtHome(true);
		CloseStartDialogs();
		// The alliance is created on the server as a different user.
		RespCreateAlliance made = server.HandleFor("someone", new WolfServiceReq { createAlliance = new ReqCreateAlliance { name = "Rude Name" } }).createAlliance;
		// The client's alliance list is filled from the server's answer, so the info dialog has
		// something to show.
		Alliance alliance = Session.Instance.Alliances.PopulateFromTO(made.alliance, true);
		AllianceInfoDialog info = AllianceInfoDialog.Show(alliance);
		EngineLoop.RunFrames(3);
		Click(info, "InfoPanel/Report");

		ReportDialog report = Wait(() => Current<ReportDialog>(), "no report dialog");
		UIPopupList reasons = report.transform.Find("Reason").GetComponent<UIPopupList>();
		// The popup must offer exactly one reason, the translated offensive-alliance-name entry.
		Assert.Equal(new[] { Lang.Tran("report-alliancename", "Offensive Alliance Name") }, reasons.items);
		reasons.value = reasons.items[0];
		// Counted after the dialog is set up, so only the submit's request is checked.
		int asked = server.Handled().Count;
		Click(report, "Submit");

		Assert.True(EngineLoop.RunUntil(() => server.Handled().Skip(asked).Any(r => r.reportOffence != null), 15f), "no report sent");
		ReqReportOffence sent = server.Handled().Skip(asked).Single(r => r.reportOffence != null).reportOffence;
		// The report must target the created alliance's id, with the matching reason.
		Assert.Equal(made.allianceId, sent.targetId);
		Assert.Equal(ReportReason.OffensiveAllianceName, sent.reason);
		Assert.Null(Current<ReportDialog>());
	}

	[Fact]
	public void TheHudsResourceCountersFollowTheProfileUpToTheStoragesCapsAndStonesComeBack()
	{
		StartAtHome(false);
		CloseStartDialogs();
		StoredResources resources = Session.Instance.Profile.Resources;
		Transform counters = ((CanvasHud)WorldView.Current.HudUi).PlayerHud.TopRight.transform;
		// Reads the label text at a path under the HUD's top-right counters.
		Func<string, string> shown = path => counters.Find(path).GetComponent<UILabel>().text;
		Assert.Equal(StringUtils.AddCommasToNumber(resources.Get(ResourceType.Gold)), shown("Gold/Amount"));
		// The gold cap label shows "/ " followed by the capacity of storage-1.
		Assert.Equal("/ " + StringUtils.AddCommasToNumber(Config.Shared.GetBuildingById("storage-1").resourceStorageAmount), shown("Gold/Cap"));

		// The new player's stones fill the castle's cap; those spent come back one a recharge period.
		int cap = Config.Shared.GetBuildingById("castle-1").resourceStorageAmount;
		// A new player starts with stones at the castle-1 capacity.
		Assert.Equal(cap, resources.Get(ResourceType.Stones));
		resources.Spend(ResourceType.Stones, 2);
		// One recharge period plus a second after spending 2 must bring exactly one stone back, to
		// cap - 1.
		PassTime(Config.Globals.stoneRechargeTimeSeconds + 1);
		Assert.True(EngineLoop.RunUntil(() => resources.Get(ResourceType.Stones) == cap - 1, 2f), "no stone came back");
		// Three more periods must top the stones up to the cap and no further, since only one was
		// still missing.
		PassTime(Config.Globals.stoneRechargeTimeSeconds * 3);
		EngineLoop.RunUntil(() => false, 1f);
		Assert.Equal(cap, resources.Get(ResourceType.Stones));
		Assert.Equal(StringUtils.AddCommasToNumber(resources.Get(ResourceType.Premium)), shown("Premium/Amount"));

		// Changed on the profile directly, so the HUD labels have to follow the profile.
		resources.Add(ResourceType.Premium, 25);
		resources.Spend(ResourceType.Gold, 100);
		EngineLoop.RunUntil(() => false, 2f);

		Assert.Equal(StringUtils.AddCommasToNumber(resources.Get(ResourceType.Gold)), shown("Gold/Amount"));
		Assert.Equal(StringUtils.AddCommasToNumber(resources.Get(ResourceType.Premium)), shown("Premium/Amount"));
	}

	[Fact]
	public void ExperienceCrossingALevelShowsTheLevelUpWithItsPrize()
	{
		// Experience given by the server while the player was away, claimed from the reward dialog.
		server = new GameServer();
		server.MissedNotifications.Add(new NotificationTO { id = "xp", type = NotificationTO.NotificationType.Reward,
			reward = new RewardTO { id = "xp", rewardTemplate = new PlayerXPReward { xp = 10 } } });
		StartAtHome(true);
		PlayerInfo info = Session.Instance.Profile.Info;
		// The player is still level 1 before the reward is claimed.
		Assert.Equal(1, info.GetLevel());
		Click(Wait(() => Shown<RewardDialog>(), "no reward shown"), "Ok");
		// The naming dialog comes after the reward, so NewPlayer.Name answers it in place of
		// CloseStartDialogs.
		NewPlayer.Name();

		PlayerLevelIncreasedDialog dialog = Wait(() => Current<PlayerLevelIncreasedDialog>(), "no level-up shown");
		Assert.Equal(2, info.GetLevel());
		Assert.Equal("2", dialog.transform.Find("Number").GetComponent<UILabel>().text);
		// Exactly one active prize portrait must be shown.
		Assert.Single(dialog.transform.Find("Prizes").GetComponentsInChildren<PortraitPanelSymbol>(), p => p.gameObject.activeSelf);
		Click(dialog, "Claim");
		Assert.True(EngineLoop.RunUntil(() => Current<PlayerLevelIncreasedDialog>() == null, 5f), "the level-up stays open");
		// The claim must leave the premium balance at 20.
		Assert.Equal(20, Session.Instance.Profile.Resources.Get(ResourceType.Premium));

		// The server gave the prize too, so the next sync keeps it.
		App.Instance.Restart();
		// After the restart, the server's sync must keep the player at level 2.
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && Session.Instance.Profile.Info.GetLevel() == 2, 60f), "the level is not kept");
		Assert.Equal(20, Session.Instance.Profile.Resources.Get(ResourceType.Premium));
	}

	[Fact]
	public void AFinishedWorkshopStageShowsTheUpgradedTroopsStats()
	{
		StartAtHome(false);
		CloseStartDialogs();
		PlayerTroops troops = Session.Instance.Profile.Troops;
		Session.Instance.Profile.Resources.Add(ResourceType.Gold, 1000);
		// The trooper gets experience and its slots are unlocked, so the stage upgrade can be
		// started.
		troops.AddExperience(troops.GetTroopLevelByUpgradePathId("trooper").troopId, 100);
		troops.AutoUnlockSlots();
		// The start command is queued directly, without going through the workshop screen.
		comms.StartUpgradeTroopStageCommand.CreateAndEnqueue(Config.Shared.GetTroopById("trooper-1"), 0);
		EngineLoop.RunUntil(() => false, 1f);
		com.torvinex.wolf.model.TroopLevelTO trooper = troops.GetTroopLevelByUpgradePathId("trooper");
		// After a second, the trooper's level must show an upgrade in progress.
		Assert.True(TroopUtils.IsUpgrading(trooper));

		// The finish is run at the current server time.
		comms.FinishUpgradeTroopStageCommand.StartSequence(trooper, ServerTime.Instance.GetCurrentTimeLong());
		UpgradedTroopDialog dialog = Wait(() => Current<UpgradedTroopDialog>(), "no upgraded troop shown");
		EngineLoop.RunUntil(() => false, 2f);

		// Its health bar has grown from the old level's to the new one's.
		Assert.Equal("trooper-2", trooper.troopId);
		// The first stat must show trooper-2's hp with comma formatting.
		Assert.Equal(StringUtils.AddCommasToNumber(Config.Shared.GetTroopById("trooper-2").hp), dialog.transform.Find("Stats/Stat0/Value").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TheBattleLogFromTheHudIsLeftByItsClose()
	{
		StartAtHome(false);
		CloseStartDialogs();
		var hud = (CanvasHud)WorldView.Current.HudUi;
		UICamera.Click(hud.GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "BattleLog").gameObject);
		BattleLogDialog log = Wait(() => Current<BattleLogDialog>(), "no battle log");
		Click(log, "Close");
		// A destroyed Unity object compares equal to null, so log == null holds once Close has
		// destroyed the dialog.
		Assert.True(EngineLoop.RunUntil(() => log == null && hud.gameObject.activeInHierarchy, 5f), "the battle log stayed");
	}

	/// <summary>A tap on a troop walking at home starts the close-up camera on it.</summary>
	[Fact]
	public void ATapOnATroopAtHomeClosesTheCameraInOnIt()
	{
		StartAtHome(false);
		CloseStartDialogs();
		// The first trooper-1 troop entity in the home world.
		TileEntity trooper = TileWorld.Primary.Entities.Entities.First(e => e.TemplateAsTroop != null && e.TemplateAsTroop.id == "trooper-1");
		Camera camera = WorldView.Current.Camera.theCamera;
		// The camera must start more than 20 units from the trooper, so that closing in can be
		// measured.
		Assert.True(Vector3.Distance(camera.transform.position, trooper.ViewPosition) > 20f);
		// A tap where the wandering trooper stands before a building picks the building, and one
		// beside another troop (the shuttle on the hangar) may pick that troop.
		Assert.True(EngineLoop.RunUntil(() => { TileContainer tile = TileWorld.Primary.Tiles.Get(trooper.CenterPosition.x, trooper.CenterPosition.y);
			// Waits up to 30 seconds until the trooper stands on a tile with no building and no
			// other troop is within 3 units of it.
			return (tile == null || tile.GetBuilding() == null) && !TileWorld.Primary.Entities.Entities.Any(e => e != trooper && e.TemplateAsTroop != null && (e.CenterPosition - trooper.CenterPosition).magnitude < 3f); }, 30f));

		// The tap aims one unit above the trooper's view position.
		Input.Tap(camera.WorldToScreenPoint(trooper.ViewPosition + Vector3.up));
		// The camera must come within 12 units of the trooper inside 5 seconds.
		Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(camera.transform.position, trooper.ViewPosition) < 12f, 5f), "the camera did not close in");
	}
}
