/*
 * Drives the shop through its screens as a player would, against a GameServer running in the same
 * process, then checks the profile's resources and inventory and the requests the server handled.
 * ShopGame starts the engine once for the whole class, signed in online at the home base, so every
 * test shares one session. Each test therefore closes leftover dialogs first and judges only what
 * changed after its own snapshot. Helpers find shown components, poll the engine loop until
 * something appears, and tap buttons by name or by label. Server requests are counted from a
 * remembered index onward, so traffic from earlier tests is ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using GameServerStandIn;
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>
/// The game started as the host starts it, signed in online to the server stand-in and at its home
/// base; the shop tests share it.
/// </summary>
public class ShopGame : IDisposable
{
	/// <summary>
	/// Created and disposed with the fixture, so one server answers every test of the class,
	/// including the sign-ins after in-app restarts.
	/// </summary>
	public readonly GameServer Server = new GameServer();

	public ShopGame()
	{
		// The engine loop is reset before any setting is made, so everything below applies to the
		// fresh engine.
		EngineLoop.Reset();
		// Each fixture saves under its own new folder in the temp directory, named with a GUID in
		// its 32-digit form, so no save from another run is loaded.
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "shop-tests-" + Guid.NewGuid().ToString("N"));
		// Zero turns offline mode off, so the game signs in to the server started next.
		PlayerPrefs.SetInt("OfflineMode", 0);
		Server.Start(0);
		// The game is pointed at the port the server reports once started; this must come after
		// Start and before the scene start that signs in.
		AppConfig.Selected().networkConfig.port = Server.Port;
		// The store's event object lives as long as the app; a fresh engine lost the one an earlier
		// test's sign-in made.
		AppUtils.GetOrCreateStaticGameObject<OpenIABEventManager>("OpenIABEventManager");
		// Starting Main signs in and travels home. The wait allows 60 seconds and also requires
		// the shown world to be the profile's own world with no travel in progress, so tests begin
		// on a settled home base.
		Scenes.Start("Main");
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
	}

	public void Dispose()
	{
		// The session stops (as on quit) first, so the closing server reaches no later test.
		if (Session.Exists) {
			Session.Instance.Stop();
		}
		EngineLoop.Reset();
		Server.Dispose();
	}
}

/// <summary>
/// Sharing the Engine collection keeps these tests from running alongside the other engine test
/// classes, because xUnit runs one collection's tests one after another. The fixture is built once
/// for the class.
/// </summary>
[Collection("Engine")]
public class ShopTests : IClassFixture<ShopGame>
{
	readonly ShopGame game;

	/// <summary>
	/// xUnit builds a new instance for every test, handing it the shared fixture. Closing every
	/// dialog and running half a second brings the shared session back to the home HUD, whatever
	/// the previous test left open.
	/// </summary>
	public ShopTests(ShopGame game)
	{
		this.game = game;
		foreach (var dialog in UnityEngine.Object.FindObjectsOfType<SABaseDialog>()) {
			dialog.Close();
		}
		Run(0.5f);
	}

	/// <summary>
	/// Read on every use, so after an in-app restart it gives the new session's profile.
	/// </summary>
	static UserProfile Profile { get { return Session.Instance.Profile; } }

	static void Run(float seconds)
	{
		// The condition never holds, so this always runs the engine for the full time given.
		EngineLoop.RunUntil(() => false, seconds);
	}

	/// <summary>
	/// Polls find on every engine step for up to 15 seconds and keeps its last result. The test
	/// fails with the message what if the result stayed null.
	/// </summary>
	static T Wait<T>(Func<T> find, string what) where T : class
	{
		T found = null;
		Assert.True(EngineLoop.RunUntil(() => (found = find()) != null, 15), what);
		return found;
	}

	static T Shown<T>() where T : Component
	{
		// Null when no instance is active, which lets Wait keep polling until the screen appears.
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
	}

	/// <summary>WolfIAP drops a purchase started within two seconds (by the clock) of the last.</summary>
	static void PastPurchaseLockout()
	{
		// Blocks the thread for 2.1 seconds of real time, a tenth of a second past the two-second
		// window; the engine loop does not step meanwhile.
		System.Threading.Thread.Sleep(2100);
	}

	/// <summary>The button of the message box that shows the text.</summary>
	static GameObject MessageButton(string text)
	{
		// A label matches only when it is shown, equals the text, sits inside a BasicDialog and
		// lies directly under an object whose name begins with Button; that parent is what gets
		// returned. Waiting for it also serves as waiting for the message box itself.
		return Wait(() => UnityEngine.Object.FindObjectsOfType<UILabel>()
			.Where(l => l.gameObject.activeInHierarchy && l.text == text && l.GetComponentInParent<BasicDialog>() != null && l.transform.parent.name.StartsWith("Button"))
			.Select(l => l.transform.parent.gameObject).FirstOrDefault(), "a button " + text);
	}

	/// <summary>
	/// Taps, from the home HUD on, each button found by its name or its label, as each opens the next;
	/// the screen shown at the end.
	/// </summary>
	static T Tap<T>(params string[] buttons) where T : Component
	{
		// Each button is looked up only after the previous click. It matches either its GameObject
		// name or any child label's text, so a name like Shop and a label like Offers both work.
		foreach (string button in buttons) {
			UICamera.Click(Wait(() => UnityEngine.Object.FindObjectsOfType<ButtonSymbol>().FirstOrDefault(b => b.gameObject.activeInHierarchy
				&& (b.name == button || b.GetComponentsInChildren<UILabel>().Any(l => l.text == button))), "the button " + button).gameObject);
		}
		return Wait(() => Shown<T>(), "the screen " + typeof(T).Name);
	}

	/// <summary>Taps the close of each dialog shown, the top one first, back to the home HUD.</summary>
	static void TapHome()
	{
		// A snapshot of the dialogs open now. The loop stops at the first top dialog not in it, or
		// at none at all, so a dialog opened after this point is left for the test to handle.
		var shown = UnityEngine.Object.FindObjectsOfType<SABaseDialog>();
		for (SABaseDialog top; shown.Contains(top = RootUI.Instance.GetCurrentDialog()); ) {
			UICamera.Click(top.GetComponentsInChildren<ButtonSymbol>().First(b => b.name.StartsWith("Close")).gameObject);
			// Unity's null check makes !top true once the dialog object is destroyed. Each close
			// must finish within five seconds before the next top dialog is read.
			Assert.True(EngineLoop.RunUntil(() => !top, 5), top.name + " is closed");
		}
	}

	/// <summary>The shop's category, tapped from the HUD's Shop: its tiles.</summary>
	static ShopCategoryDialogItem[] ShowCategory(string name)
	{
		// Tap returns once any tile is shown; all active tiles are then collected, in the order
		// FindObjectsOfType gives them.
		Tap<ShopCategoryDialogItem>("Shop", name);
		return UnityEngine.Object.FindObjectsOfType<ShopCategoryDialogItem>().Where(i => i.gameObject.activeInHierarchy).ToArray();
	}

	/// <summary>The Offers category's tile of the starter bundle: the timed offer's (counting down) or the plain one.</summary>
	static ShopCategoryDialogItem Offer(bool timed)
	{
		// A tile counts as timed when any of its Countdown children is active; First throws if no
		// tile matches.
		return ShowCategory("Offers").First(i => i.GetComponentsInChildren<Countdown>().Any(c => c.gameObject.activeInHierarchy) == timed);
	}

	[Fact]
	public void BuyingAResourceSpendsOneAndAddsTheOther()
	{
		// The 100 premium is added before the snapshot, so the purchase is affordable and the
		// expected balance already includes it.
		Profile.Resources.Add(ResourceType.Premium, 100);
		int premium = Profile.Resources.Get(ResourceType.Premium);
		int gold = Profile.Resources.Get(ResourceType.Gold);
		ResourceBundle bundle = Config.Shared.GetResourceBundleById("gold-1000");

		// The first tile found is tapped and confirmed with yes. The assertions use the gold-1000
		// bundle's numbers, so they hold only when that tile is this bundle.
		UICamera.Click(ShowCategory("Resources")[0].gameObject);
		UICamera.Click(MessageButton(Lang.Tran("yes")));

		// Waiting for any change in gold first makes the exact check below run after the grant.
		// For example, 500 gold with an absoluteAmount of 1000 must end at 1500.
		Assert.True(EngineLoop.RunUntil(() => Profile.Resources.Get(ResourceType.Gold) != gold, 15), "the gold arrives");
		Assert.Equal(gold + bundle.absoluteAmount, Profile.Resources.Get(ResourceType.Gold));
		Assert.Equal(premium - bundle.cost.amount, Profile.Resources.Get(ResourceType.Premium));
	}

	[Fact]
	public void PurchaseFromTheStoreEndsUnpaidWithNothingGranted()
	{
		InAppPurchaseBundle bundle = Config.Shared.GetInAppPurchaseBundleById("bundle-starter");
		int premium = Profile.Resources.Get(ResourceType.Premium);
		int items = Profile.Inventory.Items.Length;
		// The number of requests handled so far; only the requests after this index are counted
		// below.
		int asked = game.Server.Handled().Count;

		PastPurchaseLockout();
		UICamera.Click(Offer(false).gameObject);
		// Returns only once the OK button appears, which is the wait for the unpaid outcome; the
		// button is left unclicked.
		MessageButton(Lang.Tran("button-ok", "OK"));

		var handled = game.Server.Handled().Skip(asked).ToArray();
		// Exactly one purchase start and no consume, with premium and item count unchanged, means
		// nothing was granted.
		Assert.Single(handled, r => r.startPurchase != null);
		Assert.DoesNotContain(handled, r => r.consumePurchase != null);
		Assert.Equal(premium, Profile.Resources.Get(ResourceType.Premium));
		Assert.Equal(items, Profile.Inventory.Items.Length);
	}

	[Fact]
	public void PaidPurchaseIsConsumedByTheServer()
	{
		InAppPurchaseBundle bundle = Config.Shared.GetInAppPurchaseBundleById("bundle-starter");
		int asked = game.Server.Handled().Count;

		PastPurchaseLockout();
		// Registered before the tap, so the store reports this SKU as paid when the purchase runs.
		OpenIAB.TestRegisterPaidPurchase(bundle.sku.id);
		UICamera.Click(Offer(false).gameObject);
		// The purchase is consumed outside battle, once the shop is left for home.
		TapHome();

		// Searched only among requests after the snapshot; the receipt sent must mention the
		// bundle's SKU id.
		WolfServiceReq consume = Wait(() => game.Server.Handled().Skip(asked).FirstOrDefault(r => r.consumePurchase != null), "the server is asked to consume the purchase");
		Assert.Contains(bundle.sku.id, consume.consumePurchase.receiptJson);
		// The stand-in validates no receipt, so the game says so and offers a restart.
		MessageButton(Lang.Tran("button-continue", "Continue"));
	}

	[Fact]
	public void OpeningABoughtChestGrantsItsContents()
	{
		Profile.Resources.Add(ResourceType.Premium, 100);
		// The prize is either applied at once, adding one applied reward, or stored, adding one to
		// the summed item counts; the final assertion accepts either.
		int applied = Profile.Records.AppliedRewards.Count;
		int stored = Profile.Inventory.Items.Sum(i => i.count);
		int asked = game.Server.Handled().Count;

		// The first tile that is not scheduled, so the daily chest with its cooldown is not the
		// one bought here.
		UICamera.Click(ShowCategory("Chests").First(i => !i.IsScheduled()).gameObject);
		ChestDialog chest = Wait(() => Shown<ChestDialog>(), "the chest dialog");
		UICamera.Click(chest.transform.Find("Open").gameObject);
		RewardDialog reward = Wait(() => Shown<RewardDialog>(), "the chest's reward");
		UICamera.Click(reward.transform.Find("Ok").gameObject);

		// A claim or a stash request shows the server was told, whichever way the prize went.
		Wait(() => game.Server.Handled().Skip(asked).FirstOrDefault(r => r.claimReward != null || r.stashReward != null), "the server hears the prize was taken");
		Assert.True(Profile.Records.AppliedRewards.Count == applied + 1 || Profile.Inventory.Items.Sum(i => i.count) == stored + 1, "the prize is the player's");
	}

	[Fact]
	public void TheSecondInventoryCellIsChosenAndUsed()
	{
		// Clearing first fixes the contents: the 10 gold is added first and the 25 premium second.
		Profile.Inventory.clear();
		Profile.Inventory.add(new CurrencyReward { resource = new Resource { type = ResourceType.Gold, amount = 10 } });
		Profile.Inventory.add(new CurrencyReward { resource = new Resource { type = ResourceType.Premium, amount = 25 } });
		Profile.Boosts.AddBoost(Config.Shared.boosts[0].id);
		int premium = Profile.Resources.Get(ResourceType.Premium);
		int gold = Profile.Resources.Get(ResourceType.Gold);

		InventoryDialog inventory = Tap<InventoryDialog>("Hub", "Inventory");
		Run(0.5f);
		// Cells holding an item are ordered top to bottom by local y, highest first, and the
		// second one is tapped. The checks expect it to hold the 25 premium, with gold unchanged
		// and one item left.
		UICamera.Click(inventory.GetComponentsInChildren<InventoryCell>().Where(c => c.item != null).OrderByDescending(c => c.transform.localPosition.y).ElementAt(1).gameObject);
		UICamera.Click(inventory.transform.Find("Items/Use").gameObject);

		Assert.True(EngineLoop.RunUntil(() => Profile.Resources.Get(ResourceType.Premium) == premium + 25, 15), "the gems are added");
		Assert.Equal(gold, Profile.Resources.Get(ResourceType.Gold));
		Assert.Single(Profile.Inventory.Items);
	}

	[Fact]
	public void AStoredChestsPrizeShowsAtOnceToItsPlayerOnly()
	{
		var sync = new WolfServiceReq { sync = new ReqSync() };
		// The same sync is sent for another player before and after the chest. The later response
		// must list no missed notifications, so the prize was announced to no one else.
		game.Server.HandleFor("neighbour", sync);
		Profile.Inventory.clear();
		// A common chest placed straight into the cleared inventory, so Use acts on it.
		Profile.Inventory.add(new ChestReward(Config.Root) { chestId_id = "chest-common" });

		InventoryDialog inventory = Tap<InventoryDialog>("Hub", "Inventory");
		Run(0.5f);
		UICamera.Click(inventory.transform.Find("Items/Use").gameObject);
		// The prize waits for home, as rewards do.
		TapHome();
		UICamera.Click(Wait(() => Shown<RewardDialog>(), "the chest's prize").transform.Find("Ok").gameObject);

		// No chest left in the inventory shows the stored one was used.
		Assert.DoesNotContain(Profile.Inventory.Items, i => i.reward is ChestReward);
		Assert.Empty(game.Server.HandleFor("neighbour", sync).respSync.missedNotifications);
	}

	/// <summary>The daily chest bought: its tile, and no other, is refused until its cooldown ends,
	/// also after a restart (the server hands the purchase time back at the sync).</summary>
	[Fact]
	public void TheDailyChestIsRefusedInItsCooldown()
	{
		// Premium to afford the daily chest. It is bought through its own Buy/OneCost button,
		// opened, and its prize taken before returning home.
		Profile.Resources.Add(ResourceType.Premium, 100);
		int asked = game.Server.Handled().Count;
		UICamera.Click(ShowCategory("Chests").First(i => i.IsScheduled()).transform.Find("Buy/OneCost").gameObject);
		ChestDialog chest = Wait(() => Shown<ChestDialog>(), "the chest dialog");
		UICamera.Click(chest.transform.Find("Open").gameObject);
		UICamera.Click(Wait(() => Shown<RewardDialog>(), "the chest's prize").transform.Find("Ok").gameObject);
		TapHome();
		// Counts the buyChest requests expected: one for the daily chest now, and two once the
		// plain chest is bought in the first pass.
		int bought = 1;
		// Two passes: the first before an app restart, the second after it, when the cooldown must
		// come back from the server.
		for (int restarted = 0; restarted < 2; restarted++) {
			ShopCategoryDialogItem[] tiles = ShowCategory("Chests");
			// The scheduled tile is the daily chest; the other is the plain one.
			ShopCategoryDialogItem daily = tiles.First(i => i.IsScheduled()), plain = tiles.First(i => !i.IsScheduled());
			Run(0.5f);
			// After half a second for the tiles to fill in, the daily tile's lock reason must show
			// its wait, while the plain tile stays unlocked.
			Assert.StartsWith("Next Available in", daily.transform.Find("Buy/Locked/Reason").GetComponent<UILabel>().text);
			Assert.False(plain.transform.Find("Buy/Locked").gameObject.activeInHierarchy, "the plain chest is not locked");
			// Both the tile and its buy button are tapped. After a second the buyChest count must
			// not have grown, so neither tap sent a purchase.
			UICamera.Click(daily.gameObject);
			UICamera.Click(daily.transform.Find("Buy/OneCost").gameObject);
			Run(1f);
			Assert.Equal(bought, game.Server.Handled().Skip(asked).Count(r => r.buyChest != null));
			if (restarted == 0) {
				// Buying the plain chest shows that only the daily one is locked; its dialog is
				// closed unopened.
				UICamera.Click(plain.transform.Find("Buy/OneCost").gameObject);
				UICamera.Click(Wait(() => Shown<ChestDialog>(), "the plain chest's dialog").transform.Find("CloseButton").gameObject);
				bought++;
				App.Instance.Restart();
				// This wait omits the fixture's world check and needs only a profile, a world view
				// and no travel in progress.
				Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && !Session.Instance.Scenes.TravellingOrTransitioning, 60), "back home");
				NewPlayer.Name();
			}
		}
	}

	[Fact]
	public void TimedOfferCountsDownAndItsPurchaseEndsUnpaid()
	{
		// Waits for the starter timeline to exist, then requires its step to be in progress before
		// the tap.
		UserTimeline timeline = Wait(() => Profile.Timelines.GetTimelineById("timeline-starter"), "the offer");
		Assert.Equal(TimelineStatusTO.Status.InProgress, timeline.StepStatus);
		int premium = Profile.Resources.Get(ResourceType.Premium);
		int asked = game.Server.Handled().Count;
		// Counts of server requests and logged events taken now, so each later check counts only
		// what this test added.
		int told = Facebook.Unity.FB.LoggedEvents.Count;

		PastPurchaseLockout();
		UICamera.Click(Offer(true).gameObject);
		FullscreenBundleDialog offer = Wait(() => Shown<FullscreenBundleDialog>(), "the offer");
		Run(0.5f);
		Countdown countdown = offer.transform.Find("Countdown").GetComponent<Countdown>();
		Assert.True(countdown.gameObject.activeInHierarchy);
		// After half a second for the dialog to fill, the remaining time must lie between 23 and
		// 24 hours inclusive, and the label must have text.
		Assert.InRange(countdown.TimeRemaining.TotalHours, 23, 24);
		Assert.False(string.IsNullOrEmpty(offer.transform.Find("Countdown/Label").GetComponent<UILabel>().text));

		UICamera.Click(offer.transform.Find("Buy").gameObject);
		MessageButton(Lang.Tran("button-ok", "OK"));
		// Expects one purchase start for the starter bundle and one checkout event with value
		// 4.99. Unchanged premium and a timeline still in progress show the unpaid purchase moved
		// nothing.
		Assert.Single(game.Server.Handled().Skip(asked), r => r.startPurchase != null && r.startPurchase.bundleId == "bundle-starter");
		Assert.Single(Facebook.Unity.FB.LoggedEvents.Skip(told), e => e.name == "fb_mobile_initiated_checkout" && e.valueToSum == 4.99f);
		Assert.Equal(premium, Profile.Resources.Get(ResourceType.Premium));
		Assert.Equal(TimelineStatusTO.Status.InProgress, timeline.StepStatus);
	}

	[Fact]
	public void TheTimedOfferKeepsItsEndTimeOverARestart()
	{
		// nextEvent holds the offer's end. The wait then requires a saveTimelines request carrying
		// that same value, so the end was stored before the restart.
		long end = Wait(() => Profile.Timelines.GetTimelineById("timeline-starter"), "the offer").Status.nextEvent;
		Wait(() => game.Server.Handled().LastOrDefault(r => r.saveTimelines != null && r.saveTimelines.timelines.Any(t => t.nextEvent == end)), "the offer is kept");

		App.Instance.Restart();
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && !Session.Instance.Scenes.TravellingOrTransitioning, 60), "back home");
		// After the restart the timeline is read from the new session's profile and must carry the
		// same end.
		Assert.Equal(end, Wait(() => Profile.Timelines.GetTimelineById("timeline-starter"), "the offer again").Status.nextEvent);
	}

	[Fact]
	public void ShopBadgesCountTheBuildingsThePlayerCanBuild()
	{
		Tap<ShopDialogCategory>("Shop");
		// Finds a category by its shown title text and returns its badge; it is looked up fresh on
		// each call rather than kept.
		Func<string, RoosterSymbol> badge = name => UnityEngine.Object.FindObjectsOfType<ShopDialogCategory>()
			.First(c => c.gameObject.activeInHierarchy && c.transform.Find("Title").GetComponent<UILabel>().text == name).Rooster;
		// Buildings must count exactly one, both on the badge and its label, while the Resources
		// badge is hidden; the single building tile then carries the same count.
		Assert.Equal(1, badge("Buildings").Count);
		Assert.Equal("1", badge("Buildings").InternalCountLabel.text);
		Assert.False(badge("Resources").InternalBadge.activeInHierarchy);

		ShopCategoryDialogItem mine = Tap<ShopCategoryDialogItem>("Buildings");
		Assert.Equal(1, mine.Rooster.Count);
	}

	[Fact]
	public void SpaceBridgeRevealsANewTroopThenTurnsADuplicateIntoSparks()
	{
		// Premium for the two drops bought below.
		Profile.Resources.Add(ResourceType.Premium, 100);
		Profile.Inventory.add(new ChestReward(Config.Root) { chestId_id = "drop-supply" });
		TileEntity bridge = Profile.World.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.type == BuildingType.SpaceBridge);
		// The entity's 2D centre maps to world x and z at ground height and is projected to a
		// screen point, so the bridge is tapped on the map.
		Input.Tap(WorldView.Current.Camera.theCamera.WorldToScreenPoint(new Vector3(bridge.CenterPosition.x, WorldView.GROUND_OFFSET, bridge.CenterPosition.y)));
		UICamera.Click(Wait(() => Shown<CanvasContextSpaceBridge>(), "the space bridge's panel").transform.Find("SpaceBridge").gameObject);
		SpaceBridgeDialog dialog = Wait(() => Shown<SpaceBridgeDialog>(), "the space bridge");

		// Two supply drops bought there (the stand-in's drop holds a troop of the player's faction
		// it lacks, else a trooper): the scout is new, the trooper a duplicate.
		int sparks = 0;
		// The first pass must end on the TroopUnlocked overlay and the second on ConvertToSpark.
		// Sparks are read at the start of each pass, so the final check measures only the
		// duplicate.
		foreach (string overlay in new[] { "TroopUnlocked", "ConvertToSpark" })
		{
			sparks = Profile.Resources.Get(ResourceType.Spark);
			// GetMore opens the drop's shop item; buying it shows the chest, which is opened for
			// its troop.
			UICamera.Click(dialog.transform.Find("Carousel/GetMore").gameObject);
			UICamera.Click(Wait(() => Shown<ShopCategoryDialogItem>(), "the supply drop's shop item").gameObject);
			ChestDialog chest = Wait(() => Shown<ChestDialog>(), "the chest dialog");
			UICamera.Click(chest.transform.Find("Open").gameObject);
			RewardDialog reward = Wait(() => Shown<RewardDialog>(), "the drop's troop");
			if (overlay == "ConvertToSpark")
			{
				// The owned troop's details, from the reward's Details button.
				UICamera.Click(reward.transform.Find("Reward/Troop/Details").gameObject);
				TroopDetailDialog details = Wait(() => Shown<TroopDetailDialog>(), "the troop's details");
				Assert.Equal("Trooper", details.GetComponentsInChildren<UILabel>().First(l => l.name == "Name").text);
				UICamera.Click(details.transform.Find("Frame/Close").gameObject);
			}
			UICamera.Click(reward.transform.Find("Ok").gameObject);
			UICamera.Click(chest.transform.Find("CloseButton").gameObject);
			// The overlay's object is returned only once it is active, else null, so Wait keeps
			// polling; the object is then clicked.
			UICamera.Click(Wait(() => dialog.transform.Find(overlay).gameObject.activeInHierarchy ? dialog.transform.Find(overlay).gameObject : null, "the overlay " + overlay));
			if (overlay == "TroopUnlocked")
			{
				// After the first drop the scout exists at level 1.
				Assert.Equal(1, TroopUtils.GetTemplate(Profile.Troops.GetTroopLevelByUpgradePathId("scout")).level);
			}
		}
		Assert.True(dialog.transform.Find("ConvertedToSpark").gameObject.activeInHierarchy, "the duplicate is shown turned into sparks");
		// The spark balance grows by the trooper path's sparkOnDuplicateUnlock; for example, 20
		// sparks become 45 with a value of 25.
		Assert.Equal(sparks + Config.Shared.GetTroopUpgradePathById("trooper").sparkOnDuplicateUnlock, Profile.Resources.Get(ResourceType.Spark));
	}
}
