/*
 * Exercises the troop screens in offline mode: the spaceship roster, instant and staged upgrades
 * at the blacksmith, technique upgrades with sparks, the hangar's squad, troop info in battle
 * setup and outpost defence. Every test gets its own engine start and save folder from the
 * constructor, with the red faction chosen and its seeded troops set. Dispose resets the engine
 * and the armoury feature flag. Tests act through clicks and drags, use Wait to poll the engine
 * loop until a screen shows, and read results from the profile. The profile's properties are
 * fetched anew on every access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using Xunit;

/// <summary>
/// The troop jobs, each on a fresh mocked start at the home base: the roster, upgrades and
/// techniques, the squad's shuttle and the outposts through their screens as a player works them.
/// </summary>
[Collection("Engine")]
public class TroopTests : IDisposable
{
	/// <summary>
	/// xUnit runs this constructor before every test, so each test starts a fresh game.
	/// </summary>
	public TroopTests()
	{
		EngineLoop.Reset();
		// A new GUID-named folder per test, so no test loads another's save.
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "troop-tests-" + Guid.NewGuid().ToString("N"));
		// Stored as the string 1, this starts the session in offline mode.
		PlayerPrefs.SetString("OfflineMode", "1");
		Scenes.Start("Main");
		// Waits up to 60 seconds for a settled home base: a profile, the profile's own world shown
		// and no travel in progress.
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
		NewPlayer.Name();
		// The mocked profile has no faction until one is chosen; the red one seeds the trooper (as a
		// confirmed faction swap does).
		Profile.Faction.SetFaction(Config.Shared.GetFactionConfigById("red"));
		// Seeds the faction's troops into the roster before any test reads Trooper.
		Troops.SetNewTroops(Profile.Faction.Faction.seededTroops, true, 1);
	}

	public void Dispose()
	{
		// The flag lives on the shared GameFeatures instance, which outlives this test, so it is
		// reset from a new FeatureFlags' value; OpenFromBlacksmith is what changes it.
		GameFeatures.Instance.Features_Armoury = new FeatureFlags().Features_Armoury; // back to its default
		EngineLoop.Reset();
	}

	/// <summary>
	/// Each property reads through the current session every time. Trooper in particular is looked
	/// up anew, so its troopId shows the level reached after an upgrade.
	/// </summary>
	static UserProfile Profile { get { return Session.Instance.Profile; } }
	static PlayerTroops Troops { get { return Profile.Troops; } }
	static TroopLevelTO Trooper { get { return Troops.GetTroopLevelByUpgradePathId("trooper"); } }
	static int Gold { get { return Profile.Resources.Get(ResourceType.Gold); } }
	static int Premium { get { return Profile.Resources.Get(ResourceType.Premium); } }

	static void Run(float seconds)
	{
		// The condition never holds, so the engine always runs for the full time given.
		EngineLoop.RunUntil(() => false, seconds);
	}

	/// <summary>The hub's spaceship button, then the team screen's strongest troop: the roster opens.</summary>
	static CharacterDialog OpenSpaceship()
	{
		UICamera.Click(UnityEngine.Object.FindObjectsOfType<ButtonSymbol>().First(b => b.name == "Hub" && b.gameObject.activeInHierarchy).gameObject);
		HubDialog hub = Wait(() => Shown<HubDialog>(), "the hub");
		UICamera.Click(hub.transform.Find("Buttons/Spaceship").gameObject);
		TroopSelectorGrid team = Wait(() => Shown<TroopSelectorGrid>(), "the team screen");
		// The team grid's items are ordered by GameObject name, and the first is tapped to open
		// the roster.
		UICamera.Click(team.GetComponentsInChildren<TroopSelectorGridItem>().OrderBy(i => i.name).First().gameObject);
		CharacterDialog roster = Wait(() => Shown<CharacterDialog>(), "the spaceship's roster");
		Run(0.5f);
		return roster;
	}

	[Fact]
	public void TheSpaceshipListsTheTroopsByPowerAndLevelsUpATappedTroopThatHasItsExperience()
	{
		// Two troops at level 1, with the gold and experience for the trooper's next level.
		Troops.SetNewTroops(new[] { Config.Shared.GetTroopById("trooper-1"), Config.Shared.GetTroopById("scout-1") }, true, 1);
		Profile.Resources.Add(ResourceType.Gold, 1000);
		Troops.AddExperience(Trooper.troopId, 100);
		int gold = Gold;
		CharacterDialog roster = OpenSpaceship();
		SAPooledUITable table = roster.GetComponentInChildren<SAPooledUITable>();
		// The pooled table fills over several frames, so the test waits until there are two
		// visible cells.
		Assert.True(EngineLoop.RunUntil(() => table.VisibleCells.Count() == 2, 5f), "the roster's troops");
		CharacterSelectorItem[] items = table.VisibleCells.Select(c => c.GetComponent<CharacterSelectorItem>()).ToArray();
		// Scout must come first, so items[1] below is the trooper.
		Assert.Equal(new[] { "scout", "trooper" }, items.Select(i => i.UpgradePath.id));
		Assert.Equal("trooper-1", Trooper.troopId);

		UICamera.Click(items[1].gameObject);
		Run(1f);
		Assert.Equal("trooper-1", Trooper.troopId); // a tap only shows the troop
		UICamera.Click(roster.transform.Find("Upgrade").gameObject);
		Run(1f);
		Assert.Equal("trooper-2", Trooper.troopId);
		// Gold drops by the sum of trooper-2's costs; for example, costs of 100 and 50 taken from
		// 1000 leave 850.
		Assert.Equal(gold - Config.Shared.GetTroopById("trooper-2").costs.Sum(c => c.amount), Gold);
		// Power, the stat labels in order, and the class are all read after the level-up.
		Assert.Equal("Power 15", roster.transform.Find("Power").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "stat-health-troop", "150", "stats-att-dps", "30", "stats-att-range", "0.6", "stat-speed", "1.5" },
			roster.transform.Find("Stats").GetComponentsInChildren<UILabel>().Select(l => l.text));
		Assert.Equal("Warrior", roster.transform.Find("Bio/Class").GetComponent<UILabel>().text);

		UICamera.Click(roster.transform.Find("TroopView").gameObject);
		CharacterDetailDialog details = Wait(() => Shown<CharacterDetailDialog>(), "the troop's details");
		Assert.Equal(new[] { "Trooper", "15" }, details.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name" || l.name == "Level").Select(l => l.text));
		Camera camera = UnityEngine.Object.FindObjectsOfType<SpaceshipView>().First().Camera; // the troop stands at the origin
		Run(0.2f);
		Quaternion facing = camera.transform.rotation;
		// A 40-pixel horizontal drag on Rotate must turn the camera by more than 30 degrees.
		UICamera.Drag(details.transform.Find("Rotate").gameObject, new Vector2(40, 0), null);
		Run(0.5f);
		// The camera swings round the troop, keeping its distance.
		Assert.True(Quaternion.Angle(facing, camera.transform.rotation) > 30f);
		// With the troop at the origin, the camera's distance is its position's magnitude: the
		// square root of 26, about 5.10. xUnit compares to one decimal place, so the expected
		// value is 5.1.
		Assert.Equal(Math.Sqrt(26), camera.transform.position.magnitude, 1);

		// A tap on the model changes its form: its idle robot turns into its spaceship.
		Troop3DContainer model = UnityEngine.Object.FindObjectsOfType<SpaceshipView>().First().TroopContainer;
		// Waits up to five seconds for a view that is idling, so the tap below starts from the
		// idle form.
		Assert.True(EngineLoop.RunUntil(() => model.GetComponentInChildren<TroopViewComponent>() != null && model.IsIdling, 5f), "the troop's model");
		UICamera.Click(details.transform.Find("TroopView").gameObject);
		Run(0.2f);
		Assert.False(model.IsIdling);
		// Two tenths of a second after the tap, animator layer 0 must be in the spaceship_idle01
		// state.
		Assert.True(model.GetComponentInChildren<TroopViewComponent>().MainSubView.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("spaceship_idle01"));
	}

	/// <summary>The trooper levelled to 2 with its experience, paying level 2's gold.</summary>
	static void UpgradeInstantly()
	{
		// Starts from trooper-1 with 1000 gold and 100 experience added. The command is enqueued
		// directly rather than through a screen.
		Profile.Resources.Add(ResourceType.Gold, 1000);
		Troops.AddExperience(Trooper.troopId, 100);
		int gold = Gold;
		comms.UpgradeTroopInstantCommand.CreateAndEnqueue(Trooper);
		Run(1f);
		Assert.Equal("trooper-2", Trooper.troopId);
		Assert.Equal(gold - Config.Shared.GetTroopById("trooper-2").costs.Sum(c => c.amount), Gold);
	}

	static T Wait<T>(Func<T> find, string what) where T : class
	{
		T found = null;
		// Polls for up to 10 seconds here.
		Assert.True(EngineLoop.RunUntil(() => (found = find()) != null, 10f), what);
		return found;
	}

	static T Shown<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
	}

	/// <summary>Taps the blacksmith and its troops button: the armoury opens, or with the armoury
	/// turned off the workshop.</summary>
	static T OpenFromBlacksmith<T>(bool armoury) where T : Component
	{
		// Set on the shared GameFeatures instance before the menu opens; it decides which dialog
		// the Troops button brings up, and Dispose restores it.
		GameFeatures.Instance.Features_Armoury = armoury;
		TileEntity blacksmith = Profile.World.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.type == BuildingType.TroopUpgrade);
		// Selects the TroopUpgrade building through the editor, not by a tap on the map.
		TileWorld.Primary.Editor.Select(blacksmith);
		CanvasContextBlacksmith panel = Wait(() => Shown<CanvasContextBlacksmith>(), "the blacksmith's context menu");
		UICamera.Click(panel.transform.Find("Troops").gameObject);
		T dialog = Wait(() => Shown<T>(), typeof(T).Name);
		Run(0.5f);
		return dialog;
	}

	static WorkshopBuildingDialog OpenWorkshop()
	{
		return OpenFromBlacksmith<WorkshopBuildingDialog>(false);
	}

	/// <summary>Clicks the button shown under the object found by its path.</summary>
	static void ClickShown(Component owner, string path)
	{
		// Clicks the first active button under the path, then runs a second so the click takes
		// effect.
		UICamera.Click(owner.transform.Find(path).GetComponentsInChildren<ButtonSymbol>().First(b => b.gameObject.activeInHierarchy).gameObject);
		Run(1f);
	}

	static WorkshopUpgradeSlot FirstSlot(WorkshopBuildingDialog workshop)
	{
		// The predicate s uses Unity's bool conversion, which skips slots already destroyed.
		return Wait(() => workshop.GetComponentsInChildren<WorkshopUpgradeSlot>().FirstOrDefault(s => s), "the workshop's slot");
	}

	/// <summary>The refusal's message, read and dismissed.</summary>
	static void DismissRefusal()
	{
		BasicDialog refusal = Wait(() => Shown<BasicDialog>(), "the refusal");
		// The last active button is clicked, and the dialog must be gone within ten seconds.
		UICamera.Click(refusal.GetComponentsInChildren<ButtonSymbol>().Last(b => b.gameObject.activeInHierarchy).gameObject);
		Assert.True(EngineLoop.RunUntil(() => Shown<BasicDialog>() == null, 10f), "the refusal stayed");
	}

	static void ClickButton(WorkshopUpgradeSlot slot, string name)
	{
		GameObject button = slot.transform.Find(name).gameObject;
		// activeSelf is the button's own flag, so this checks that the button is switched on, not
		// that its parents are shown.
		Assert.True(button.activeSelf, name + " is not shown");
		UICamera.Click(button);
		Run(1f);
	}

	/// <summary>The trooper, at level 2 with the experience for 3, dragged into the workshop's
	/// first slot and started there: the start is refused while the gold is short, then starts and
	/// spends level 3's gold.</summary>
	static WorkshopUpgradeSlot StartStageInTheWorkshop()
	{
		// trooper-2 is given 200 more experience for level 3. Spending all but 10 gold leaves too
		// little for the stage.
		UpgradeInstantly();
		Troops.AddExperience(Trooper.troopId, 200);
		Profile.Resources.Spend(ResourceType.Gold, Gold - 10);
		WorkshopBuildingDialog workshop = OpenWorkshop();
		WorkshopUpgradeSlot slot = FirstSlot(workshop);
		BaseDraggableTroop trooper = Wait(() => workshop.GetComponentsInChildren<WorkshopDraggableTroop>().FirstOrDefault(t => t.Troop != null && t.Troop.id == "trooper-2"), "the trooper to drag");
		// Dragged 200 pixels up onto the slot, which must then hold trooper-2.
		UICamera.Drag(trooper.gameObject, new Vector2(0, 200), slot.gameObject);
		Assert.Equal("trooper-2", slot.TroopTemplate.id);

		// The first Cost click is refused: the message is dismissed and no gold moves, so the
		// balance stays at 10.
		ClickButton(slot, "Cost");
		DismissRefusal();
		Assert.False(TroopUtils.IsUpgrading(Trooper));
		Assert.Equal(10, Gold);

		// With 1010 gold, the same click starts the stage and spends trooper-3's costs. The troop
		// stays trooper-2 and leaves the battle list until the stage ends.
		Profile.Resources.Add(ResourceType.Gold, 1000);
		ClickButton(slot, "Cost");
		Assert.True(TroopUtils.IsUpgrading(Trooper));
		Assert.Equal(1010 - Config.Shared.GetTroopById("trooper-3").costs.Sum(c => c.amount), Gold);
		Assert.Equal("trooper-2", Trooper.troopId);
		Assert.DoesNotContain(Config.Shared.GetTroopById("trooper-2"), Troops.GetTroopsAvailableForBattle());
		// The slot is looked up again rather than returning slot, so the caller gets the live slot
		// after the start.
		return FirstSlot(workshop);
	}

	[Fact]
	public void TheArmouryFromTheBlacksmithStartsTheTroopsStageAndFinishesItWhenItsTimeIsUp()
	{
		UpgradeInstantly();
		Troops.AddExperience(Trooper.troopId, 200);
		int gold = Gold;
		// The blacksmith's marker on the base shows the stage running, then ready.
		Transform marker = UnityEngine.Object.FindObjectsOfType<BlacksmithOverlay>().Single().transform.Find("Holder");
		ArmouryDialog armoury = OpenFromBlacksmith<ArmouryDialog>(true);
		// The armoury's 3D background shows the troop.
		Assert.Equal("trooper-2", Assert.IsType<ArmouryView>(DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance).TroopContainer.CurrentTroop.id);
		ClickShown(armoury, "Controls/Upgrade");
		Assert.True(TroopUtils.IsUpgrading(Trooper));
		Assert.Equal(gold - Config.Shared.GetTroopById("trooper-3").costs.Sum(c => c.amount), Gold);
		Assert.True(marker.Find("InProgress").gameObject.activeSelf);

		// The server's clock moves past the stage's end (and back at the end: the clock is static and
		// a later test's sign-in would start its offers on it).
		long offset = ServerTime.Instance.serverTimeMsOffset;
		// Moves the current time forward 3,601,000 milliseconds. The offset is saved first and is
		// restored in finally, even when an assertion fails.
		ServerTime.Instance.SetCurrentTime(ServerTime.Instance.GetCurrentTimeLong() + 3601 * 1000L);
		try {
			// One short run lets the marker switch to Ready before Finish is clicked.
			Run(0.1f);
			Assert.True(marker.Find("Ready").gameObject.activeSelf);
			ClickShown(armoury, "Controls/Finish");
			Assert.Equal("trooper-3", Trooper.troopId);
			Assert.False(TroopUtils.IsUpgrading(Trooper));
		} finally {
			ServerTime.Instance.serverTimeMsOffset = offset;
		}
	}

	[Fact]
	public void SkippingAWorkshopStageCostsPremiumAndIsRefusedWithoutIt()
	{
		WorkshopUpgradeSlot slot = StartStageInTheWorkshop();
		// With all premium spent, the Cost button on the running stage is refused and the troop
		// stays at level 2.
		Profile.Resources.Spend(ResourceType.Premium, Premium);

		ClickButton(slot, "Cost");
		DismissRefusal();
		Assert.Equal("trooper-2", Trooper.troopId);
		Assert.Equal(0, Premium);

		// With 500 premium, the same click completes the stage at once and spends part of it.
		Profile.Resources.Add(ResourceType.Premium, 500);
		ClickButton(slot, "Cost");
		Assert.Equal("trooper-3", Trooper.troopId);
		Assert.True(Premium < 500);
	}

	[Fact]
	public void TheRosterLeavesATroopWhoseNextLevelHasAStageForTheStage()
	{
		// The same starting point as the workshop stage: trooper-2 with the experience for level
		// 3.
		UpgradeInstantly();
		Troops.AddExperience(Trooper.troopId, 200);
		int gold = Gold;
		CharacterDialog roster = OpenSpaceship();
		UICamera.Click(roster.GetComponentInChildren<CharacterSelectorItem>().gameObject);
		Run(1f);
		// Upgrade is hidden and neither level nor gold changes, because level 3 is reached through
		// a stage.
		Assert.False(roster.transform.Find("Upgrade").gameObject.activeInHierarchy);
		Assert.Equal("trooper-2", Trooper.troopId);
		Assert.Equal(gold, Gold);
	}

	static bool HudShown { get { return ((Component)WorldView.Current.HudUi).gameObject.activeInHierarchy; } }

	[Fact]
	public void ClosingTheArmouryGivesBackTheHomeHudAndAMapThatTakesTaps()
	{
		ArmouryDialog armoury = OpenFromBlacksmith<ArmouryDialog>(true);
		UICamera.Click(armoury.transform.Find("Frame/Close").gameObject);
		Assert.True(EngineLoop.RunUntil(() => HudShown, 5f), "no HUD");
		// After the close, the blacksmith is tapped at its screen point; its menu opening shows
		// the map takes input again.
		Vector3 at = Profile.World.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.type == BuildingType.TroopUpgrade).CenterPosition;
		Input.Tap(WorldView.Current.Camera.theCamera.WorldToScreenPoint(new Vector3(at.x, WorldView.GROUND_OFFSET, at.y)));
		Wait(() => Shown<CanvasContextBlacksmith>(), "the tapped blacksmith's menu");
	}

	[Fact]
	public void SparksDraggedIntoTheTechniqueHoldersRaiseTheTechniqueAndSpendItsCosts()
	{
		Profile.Resources.Add(ResourceType.Gold, 1000);
		// Three spark chunks are set directly on the troop level.
		Trooper.sparkChunkCount = 3; // as the server's profile holds them
		int gold = Gold;
		int level = Trooper.techniqueLevel;
		UICamera.Click(OpenSpaceship().transform.Find("Technique/Upgrade").gameObject);
		TechniqueUpgradeDialog dialog = Wait(() => Shown<TechniqueUpgradeDialog>(), "the technique upgrade");
		Run(0.5f);

		// Each drag takes a live spark into the first holder still empty, so three drags fill
		// three holders.
		for (int i = 0; i < 3; i++)
		{
			TechniqueUpgradeDraggableSpark spark = dialog.GetComponentsInChildren<TechniqueUpgradeDraggableSpark>().First(s => s);
			TechniqueUpgradeSparkHolder holder = dialog.GetComponentsInChildren<TechniqueUpgradeSparkHolder>().First(h => h.Spark == null);
			UICamera.Drag(spark.gameObject, new Vector2(0, 100), holder.gameObject);
			Run(0.1f);
		}
		// The Result label previews the next level, while the troop's own level is unchanged until
		// Upgrade is clicked.
		Assert.Equal((level + 1).ToString(), dialog.transform.Find("Result").GetComponent<UILabel>().text);
		Assert.Equal(level, Trooper.techniqueLevel);

		UICamera.Click(dialog.transform.Find("Upgrade").gameObject);
		Run(1f);
		Assert.Equal(level + 1, Trooper.techniqueLevel);
		// The upgrade spends 150 gold and all three sparks.
		Assert.Equal(gold - 150, Gold);
		Assert.Equal(0, Trooper.sparkChunkCount);
	}

	/// <summary>The hangar on the base, then its Change button: the troop selection opens.</summary>
	static BattleSetupTroopSelector OpenSquad()
	{
		// The hangar is the first building that provides any shuttles.
		TileWorld.Primary.Editor.Select(Profile.World.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.providesShuttles.Length > 0));
		UICamera.Click(Wait(() => Shown<CanvasCtxShuttle>(), "the hangar's context menu").transform.Find("Change").gameObject);
		return Wait(() => Shown<BattleSetupTroopSelector>(), "the squad");
	}

	[Fact]
	public void TheHangarsSquadTakesADraggedTroopGivesBackTheOneItReplacesAndFillsATappedSlotFromTheGrid()
	{
		Troops.SetNewTroops(new[] { Config.Shared.GetTroopById("trooper-1"), Config.Shared.GetTroopById("scout-1") }, true, 1);
		BattleSetupTroopSelector squad = OpenSquad();
		// Waits until both slots exist, then returns them.
		ShuttleTroopSlot[] slots = Wait(() => squad.GetComponentsInChildren<ShuttleTroopSlot>().Length == 2 ? squad.GetComponentsInChildren<ShuttleTroopSlot>() : null, "the shuttle's slots");
		Func<string, ShuttleDraggableTroop> picked = path => squad.transform.Find("Troops").GetComponentsInChildren<ShuttleDraggableTroop>().First(t => t.Troop.troopUpgradePath_id == path);
		Run(0.5f);

		// The saved squad holds trooper-1 in slot 0 with slot 1 empty, and the trooper's card is
		// marked selected.
		Assert.Equal(new[] { "trooper-1", null }, slots.Select(s => s.HasTroop() ? s.TroopTemplate.id : null)); // the saved squad
		Assert.True(picked("trooper").IsSelected());
		// Dropping the scout on slot 0 replaces the trooper, whose card is then no longer
		// selected.
		UICamera.Drag(picked("scout").gameObject, new Vector2(0, -180), slots[0].gameObject);
		Assert.Equal("scout-1", slots[0].TroopTemplate.id);
		Assert.False(picked("trooper").IsSelected()); // given back to the picker
		// The empty slot's troop, tapped in the 3D scene behind, is picked from the troop grid.
		Camera scene = DialogBackgroundSceneView<TroopSelectView>.Instance.GetCamera();
		// The second troop container's position is converted to viewport coordinates from 0 to 1.
		// These are scaled by the camera's pixel size into the screen point clicked on Background.
		Vector3 at = scene.WorldToViewportPoint(DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers()[1].transform.position);
		UICamera.Click(squad.transform.Find("Background").gameObject, new Vector2(at.x * scene.pixelWidth, at.y * scene.pixelHeight));
		TroopSelectorGrid grid = Wait(() => Shown<TroopSelectorGrid>(), "the troop grid");
		UICamera.Click(grid.GetComponentsInChildren<TroopSelectorGridItem>().First(i => i.GetTroopTemplate() != null && i.GetTroopTemplate().id == "trooper-1").gameObject);
		Assert.Equal("trooper-1", slots[1].TroopTemplate.id);
		// The squad's power ticks up to both troops' power.
		UILabel power = squad.transform.Find("Power/Value").GetComponent<UILabel>();
		// The power label changes over time, so it is polled until it reads 40.
		Assert.True(EngineLoop.RunUntil(() => power.text == "40", 5f), "the squad's power is " + power.text);

		UICamera.Click(squad.transform.Find("Battle").gameObject);
		Run(0.5f);
		// Battle saves the squad: the first shuttle holds scout-1 then trooper-1, and the HUD is
		// back.
		Assert.Equal(new[] { "scout-1", "trooper-1" }, Troops.GetShuttles()[0].GetTroops().Select(t => t.id));
		Assert.True(HudShown, "no HUD");
	}

	[Fact]
	public void TheTroopSelectionIsLeftByItsCloseBackToTheHomeHud()
	{
		BattleSetupTroopSelector squad = OpenSquad();
		UICamera.Click(squad.transform.Find("Close").gameObject);
		// squad == null uses Unity's check, which is true once the dialog is destroyed.
		Assert.True(EngineLoop.RunUntil(() => squad == null && HudShown, 5f), "the troop selection stayed");
	}

	[Fact]
	public void ATroopCardsInfoFromTheBattleMenuShowsTheTroopsNameAndDescription()
	{
		// The route runs from the HUD's Battle button through Zones and a zone's Battle button to
		// the troop selection.
		UICamera.Click(((Component)WorldView.Current.HudUi).GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Battle").gameObject);
		UICamera.Click(Wait(() => Shown<BattleSelectDialog>(), "the battle menu").transform.Find("Zones").gameObject);
		UICamera.Click(Wait(() => Shown<BattleZoneItem>(), "the zone").transform.Find("Battle").gameObject);
		Transform troops = Wait(() => Shown<BattleSetupTroopSelector>(), "the troop selection").transform.Find("Troops");
		ShuttleDraggableTroop card = Wait(() => troops.GetComponentsInChildren<ShuttleDraggableTroop>().FirstOrDefault(t => t.Troop.troopUpgradePath_id == "trooper"), "the trooper's card");
		UICamera.Click(card.transform.Find("Info").gameObject);
		BasicDialog info = Wait(() => Shown<BasicDialog>(), "the troop's info");
		Assert.Equal(new[] { "Trooper", "A steady fighter who holds the front line." },
			info.GetComponentsInChildren<UILabel>().Where(l => l.name == "Title" || l.name == "Body").Select(l => l.text));
	}

	[Fact]
	public void AnOutpostHoldsItsTroopOnDefenceAndTheTroopIsNoLongerOfferedToOutposts()
	{
		// The first entity carrying a TroopAssignableBuilding is the outpost used.
		TroopAssignableBuilding outpost = Profile.World.Entities.Entities.Select(e => e.FindComponent<TroopAssignableBuilding>()).First(c => c != null);
		TroopTemplate trooper = Troops.GetTemplateByUpgradePath(Config.Shared.GetTroopUpgradePathById("trooper"));
		// Before assignment, the trooper is offered to the outpost.
		Assert.Contains(trooper, Troops.GetTroopsAvailableForOutpost(outpost));

		TileWorld.Primary.Editor.Select(outpost.Entity);
		UICamera.Click(Wait(() => Shown<CanvasContextOutpost>(), "the outpost's context menu").transform.Find("Troop").gameObject);
		TroopSelectorGrid grid = Wait(() => Shown<TroopSelectorGrid>(), "the troop grid");
		UICamera.Click(grid.GetComponentsInChildren<TroopSelectorGridItem>().First(i => i.GetTroopTemplate() == trooper).gameObject);
		Run(1f);
		Assert.Equal(trooper, outpost.GetAssignedTroop());
		Assert.True(Troops.IsAssignedToOutpost(trooper));
		// After the pick, the outpost holds the trooper, the trooper's state includes IsOnDefense,
		// and it is no longer offered.
		Assert.True(TroopUtils.HasState(TroopUtils.GetTroopState(Trooper), TroopUtils.TroopState.IsOnDefense));
		Assert.DoesNotContain(trooper, Troops.GetTroopsAvailableForOutpost(outpost));
	}
}
