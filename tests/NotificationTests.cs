/*
 * Runs the game from the Main scene on a freshly reset engine with its own temp data folder and
 * checks features seen once home is reached. These are home and team-screen music, server
 * notifications shown as dialogs or HUD toasts, the notification preferences dialog telling the
 * server, the news feed popup and HUD button, local reminders for building upgrades, trigger
 * action sequences, the first-session tutorial and troop speech bubbles. One GameServer per test
 * is created with the class but started only by tests that go online, each writing its port into
 * the app config before the scene starts. Dispose stops the session before the server closes, then
 * resets the engine and clears the saved news config, which outlives the engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Notifications, reminders, tutorial triggers, the news feed, toasts and the home music of the
/// game started as the host starts it, each test on a fresh engine and data folder.
/// </summary>
[Collection("Engine")]
public class NotificationTests : IDisposable
{
	/// <summary>
	/// Created for every test and started only by the online ones; Dispose disposes it either way.
	/// </summary>
	readonly GameServer server = new GameServer();

	public NotificationTests()
	{
		EngineLoop.Reset();
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "notification-tests-" + Guid.NewGuid().ToString("N"));
	}

	public void Dispose()
	{
		// The session stops (as on quit) first, so the closing server reaches no live network of the
		// next test.
		if (Session.Exists) {
			Session.Instance.Stop();
		}
		EngineLoop.Reset();
		server.Dispose();
		// The news config is the app's, kept past the engine; later tests start with none.
		Config.NewsHandle.SetAndSave(new com.torvinex.wolf.newsconfig.NewsConfig());
	}

	static void StartAndReachHome(string offlineMode)
	{
		PlayerPrefs.SetString("OfflineMode", offlineMode);
		Scenes.Start("Main");
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
	}

	[Fact]
	public void TheHomeSceneStartsItsMusicAtTheVolumeSet()
	{
		// Music left playing by an earlier engine of this process is stopped, as a scene change does.
		Sound.StopMusic();
		// Set before the scene starts, so the music must begin at 0.25 instead of any volume saved
		// earlier.
		PlayerPrefs.SetFloat("MusicVolume", 0.25f);
		StartAndReachHome("1");

		Assert.True(EngineLoop.RunUntil(() => Fabric.EventManager.Instance.IsEventActive("Music", null), 5f), "the home music did not start");
		// The volume is read off the Music child of the sound root, showing the saved setting was
		// applied to the playing component.
		Assert.Equal(0.25f, Sound.FabricRoot.transform.Find("Music").GetComponent<Fabric.Component>().Volume);
	}

	[Fact]
	public void ATroopPickedOnTheTeamScreenPlaysTheSpaceshipMusic()
	{
		StartAndReachHome("1");
		NewPlayer.Name();
		// The Hub button is found by name among the HUD's ButtonSymbols; First throws if there is
		// none.
		UICamera.Click(((Component)WorldView.Current.HudUi).GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Hub").gameObject);
		Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<HubDialog>() != null, 5f), "no hub");
		Click(UnityEngine.Object.FindObjectOfType<HubDialog>(), "Buttons/Spaceship");
		Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<TroopSelectorGridItem>() != null, 5f), "no team screen");
		// Picking the first troop item is enough; the music switch must turn to Spaceship within
		// 10 s.
		UICamera.Click(UnityEngine.Object.FindObjectOfType<TroopSelectorGridItem>().gameObject);

		Assert.True(EngineLoop.RunUntil(() => Fabric.EventManager.Instance.GetSwitch("Music") == "Spaceship", 10f), "the team screen's music did not start");
	}

	[Fact]
	public void AServerNotificationReachesItsHandler()
	{
		server.Start(0);
		AppConfig.Selected().networkConfig.port = server.Port;
		// Queued before the game starts, so the server hands it over as a missed notification in
		// the first sync; its expiry lies an hour ahead in Unix milliseconds, so it is still live.
		server.MissedNotifications.Add(new NotificationTO
		{
			systemMessage = new SystemMessageTO
			{
				fallbackText = "Maintenance tonight", scope = SystemMessageTO.Scope.Dialog,
				expiry = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds(),
			},
		});
		PlayerPrefs.SetString("OfflineMode", "0");
		Scenes.Start("Main");

		// Shown as the sync is taken, while the game loads (the move to the home base then
		// closes every dialog).
		Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<BasicDialog>()
			.Any(d => d.Data != null && d.Data.Body == "Maintenance tonight"), 60f), "the system message was not shown");
		// The session's notification list records the message as delivered at sync.
		Assert.Contains(Session.Instance.Notifications.Entries, e => e.Period == NotificationPeriod.AtSync && e.Notification.systemMessage != null);
	}

	static void Click(Component owner, string path)
	{
		// The path is relative to the owner's transform; a wrong path makes Find return null, and
		// reading gameObject then throws.
		UICamera.Click(owner.transform.Find(path).gameObject);
	}

	[Fact]
	public void ACategoryTurnedOffInTheNotificationsDialogReachesTheServer()
	{
		server.Start(0);
		AppConfig.Selected().networkConfig.port = server.Port;
		StartAndReachHome("0");

		Click(SettingsDialog.Show(), "Buttons/Notifications");
		NotificationsDialog dialog = null;
		Assert.True(EngineLoop.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<NotificationsDialog>()) != null, 5f), "the dialog did not open");
		// Two frames pass before the toggles are clicked, letting the just-opened dialog settle.
		EngineLoop.RunFrames(2);
		Click(dialog, "Toggles/Buildings/Off");
		Click(dialog, "Frame/Close");

		// Turning off only Buildings must reach the server as a preference whose disabled list is
		// exactly BuildingNotification.
		Assert.True(EngineLoop.RunUntil(() => server.Handled().Any(r => r.setSnsPreference != null
			&& r.setSnsPreference.preference.disabledNotifications.SequenceEqual(new[] { NotificationPref.BuildingNotification })), 10f), "the server was not told");
		// Unity's == makes the destroyed dialog compare equal to null once it has closed.
		Assert.True(dialog == null);
	}

	[Fact]
	public void NoticesFromTheServerAreToastedAndATapOpensTheirUrl()
	{
		server.Start(0);
		AppConfig.Selected().networkConfig.port = server.Port;
		// Two missed notifications: a default one with a URL, expected as a tappable toast, and a
		// system message scoped to Toast, expected as an alert toast.
		server.MissedNotifications.Add(new NotificationTO { defaultNotification = new DefaultNotificationTO { title = "Double gold", subtitle = "This weekend", url = "https://localhost/news/gold" } });
		server.MissedNotifications.Add(new NotificationTO
		{
			systemMessage = new SystemMessageTO { fallbackText = "Servers restart soon", scope = SystemMessageTO.Scope.Toast, expiry = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds() },
		});
		StartAndReachHome("0");

		Toast toast = null;
		// Polls the HUD's NotificationsToaster for a Toast child for up to 10 s; the cast expects
		// the HUD to be a CanvasHud.
		Assert.True(EngineLoop.RunUntil(() => (toast = ((CanvasHud)WorldView.Current.HudUi).PlayerHud.NotificationsToaster.GetComponentInChildren<Toast>()) != null, 10f), "no toast on the HUD");
		Assert.Equal(("Double gold", "This weekend"), (toast.Labels.GetText(0), toast.Labels.GetText(1)));
		UICamera.Click(toast.gameObject);
		// The engine records the URL a tap opened, so the test can compare it.
		Assert.Equal("https://localhost/news/gold", Application.LastOpenedURL);

		AlertToast alert = UnityEngine.Object.FindObjectOfType<AlertToast>();
		Assert.Equal("Servers restart soon", alert.Labels.GetText(0));
		// The alert toast must go away by itself within 15 s, with no tap.
		Assert.True(EngineLoop.RunUntil(() => alert == null, 15f), "the alert toast stayed");
	}

	static com.torvinex.wolf.newsconfig.NewsFeedStory Story(string id, bool popup, string header, string thumbnailUrl)
	{
		// Builds a Live story with one enabled item whose body is the header plus "!"; popup
		// decides whether it pops up on arrival.
		return new com.torvinex.wolf.newsconfig.NewsFeedStory
		{
			id = id, status = com.torvinex.wolf.newsconfig.NewsFeedStoryStatus.Live, popup = popup,
			items = new[] { new com.torvinex.wolf.newsconfig.NewsFeedStoryItem { enabled = true, headerText = header, bodyText = header + "!", thumbnailImageUrl = thumbnailUrl } },
		};
	}

	[Fact]
	public void TheNewsFeedPopsUpItsNewStoryAndOpensFromTheHudWithItsStories()
	{
		// The thumbnail is a JPEG file in the data root, referenced by a file URI below.
		string thumbnail = Path.Combine(EngineLoop.DataRoot, "thumbnail.jpg");
		Directory.CreateDirectory(EngineLoop.DataRoot);
		File.WriteAllBytes(thumbnail, AssetsAndLoggingTests.Jpeg);
		server.Start(0);
		AppConfig.Selected().networkConfig.port = server.Port;
		server.News = new com.torvinex.wolf.newsconfig.NewsConfig
		{
			version = "1", stories = new[] { Story("welcome", true, "Welcome back", new Uri(thumbnail).AbsoluteUri), Story("sale", false, "Big sale", "") },
		};
		// Only the sale story gets a call to action, a SetSwitchAction checked on the profile at
		// the end.
		server.News.stories[1].ctaActions = new BaseAction[] { new SetSwitchAction { key_id = "news-sale" } };
		StartAndReachHome("0");

		NewsFeed alert = null;
		// Only the welcome story is marked popup, so it is the one expected to appear on its own.
		Assert.True(EngineLoop.RunUntil(() => (alert = UnityEngine.Object.FindObjectOfType<NewsFeed>()) != null, 10f), "the new story did not pop up");
		Assert.Equal("Welcome back", alert.GetComponentInChildren<NewsFeedStory>().Labels.GetText(0));
		Click(alert, "Frame/Close");
		// Closing the popup must record SeenStory-welcome in EnvironmentPrefs.
		Assert.True(EngineLoop.RunUntil(() => alert == null && EnvironmentPrefs.HasKey("SeenStory-welcome"), 5f), "the popup was not acknowledged");
		// Five more frames show that a seen story does not pop up again.
		EngineLoop.RunFrames(5);
		Assert.Null(UnityEngine.Object.FindObjectOfType<NewsFeed>());
		NewPlayer.Name();

		NewsFeedButton button = ((CanvasHud)WorldView.Current.HudUi).PlayerHud.GetComponentInChildren<NewsFeedButton>();
		// A width of 4 shows the button's thumbnail was loaded from the file URI.
		Assert.Equal(4, button.Thumbnail.mainTexture.width);
		UICamera.Click(button.gameObject);
		NewsFeed feed = null;
		Assert.True(EngineLoop.RunUntil(() => (feed = UnityEngine.Object.FindObjectOfType<NewsFeed>()) != null, 5f), "the feed did not open");
		NewsFeedSelectorButton[] selectors = feed.GetComponentsInChildren<NewsFeedSelectorButton>();
		// Selector buttons follow the order of the stories in the config.
		Assert.Equal(new[] { "welcome", "sale" }, selectors.Select(s => s.StoryId));
		UICamera.Click(selectors[1].gameObject);
		// Label 1 of the shown story is its body text, the header plus "!".
		Assert.Equal(("sale", "Big sale!"), (feed.CurrentStory.id, feed.GetComponentInChildren<NewsFeedStory>().Labels.GetText(1)));
		Click(feed, "Story/Action");
		Assert.True(Session.Instance.Profile.Info.HasSwitch("news-sale"), "the story's action did not run");
	}

	[Fact]
	public void AReminderIsScheduledForAFinishedBuildingAndClearedWhenItsCategoryIsOff()
	{
		StartAndReachHome("1");
		UserProfile profile = Session.Instance.Profile;
		EntityBuilding building = null;
		profile.World.Entities.ForEachTargetableBuilding(b => {
			// Picks the first idle building whose next level takes over 60 s, so the upgrade is
			// still running when the reminder is checked.
			if (building == null && !b.WorkInProgress && b.FindNextLevel() != null && b.FindNextLevel().upgradeSecs > 60) {
				building = b;
			}
			// Returning true keeps the walk going; building is set only the first time.
			return true;
		});
		Assert.NotNull(building);
		comms.StartUpgradeBuildingCommand.CreateAndEnqueue(building, building.FindNextLevel());
		// The frames let the enqueued command run before WorkInProgress is checked.
		EngineLoop.RunFrames(5);
		Assert.True(building.WorkInProgress);

		profile.SendDisabledNotifications();
		EngineLoop.RunFrames(2);
		// The finish is estimated as now plus the time remaining; a reminder within 5 s of it
		// counts, which allows for the frames already run.
		DateTime finish = DateTime.UtcNow + building.GetTimeRemainingToFinish();
		Assert.Contains(PluginListener.Instance.Scheduled, n => Math.Abs((n.Time.ToUniversalTime() - finish).TotalSeconds) < 5);

		// Disabling BuildingNotification and sending again must remove the upgrade's reminder.
		profile.snsPreferenceTO.disabledNotifications = new[] { NotificationPref.BuildingNotification };
		profile.SendDisabledNotifications();
		EngineLoop.RunFrames(2);
		Assert.DoesNotContain(PluginListener.Instance.Scheduled, n => Math.Abs((n.Time.ToUniversalTime() - finish).TotalSeconds) < 5);
	}

	[Fact]
	public void ATutorialActionSequenceRunsItsActionsInOrderWhenItsTriggerFires()
	{
		StartAndReachHome("1");
		NewPlayer.Name();
		// The first call taps the opening prompt; tapping the next must leave none, so the
		// first-session tutorial is finished before the triggers are replaced.
		Assert.Null(TapPrompt(TapPrompt())); // the first session's tutorial, done
		UserProfile profile = Session.Instance.Profile;
		// Replaces the world's triggers with one that fires on building completion and runs a
		// switch, a one-second wait, then another switch.
		profile.World.Setup.Triggers = new[]
		{
			new WorldTrigger
			{
				name = "after-building",
				events = new WorldEvent[] { new WorldBuildingCompleteEvent() },
				actions = new BaseAction[] { new SetSwitchAction { key_id = "tut-first" }, new WaitAction { seconds = 1f }, new SetSwitchAction { key_id = "tut-second" } },
			},
		};
		EngineLoop.RunFrames(5);
		// Nothing fires the trigger in five frames, so the first switch must still be unset.
		Assert.False(profile.Info.HasSwitch("tut-first"));

		profile.World.Triggers.TriggerBuildingCompleteEvent();
		// The action before the wait runs at once inside the trigger call, while the wait holds
		// back the second switch.
		Assert.True(profile.Info.HasSwitch("tut-first"));
		Assert.False(profile.Info.HasSwitch("tut-second"));
		Assert.True(EngineLoop.RunUntil(() => profile.Info.HasSwitch("tut-second"), 5f), "the sequence did not go on after its wait");
		// Once the sequence ends, no action is left running.
		Assert.Empty(Session.Instance.Actions.Running);
	}

	/// <summary>Taps the tutorial's prompt (the one given, or the next to come) once its text is
	/// out; returns the prompt that follows, its text out, or null.</summary>
	static ActionPromptOverlay TapPrompt(ActionPromptOverlay prompt = null)
	{
		// The ?? keeps a prompt that was passed in and only looks one up when none was.
		Assert.True(EngineLoop.RunUntil(() => (prompt = prompt ?? UnityEngine.Object.FindObjectOfType<ActionPromptOverlay>()) != null, 10f), "no prompt");
		// A condition that never holds turns RunUntil into a plain one-second wait, here for the
		// prompt's text to come out; the false result is ignored.
		EngineLoop.RunUntil(() => false, 1f);
		UICamera.Click(prompt.GetComponentInChildren<ButtonSymbolMessage>().gameObject);
		EngineLoop.RunUntil(() => false, 1f);
		// Null means no prompt is up after the wait, so the tutorial has nothing further to show.
		return UnityEngine.Object.FindObjectOfType<ActionPromptOverlay>();
	}

	[Theory]
	[InlineData("1")]
	[InlineData("0")]
	public void ANewPlayerIsLedThroughTheFirstSessionsTutorialByTaps(string offlineMode)
	{
		server.Start(0);
		AppConfig.Selected().networkConfig.port = server.Port;
		StartAndReachHome(offlineMode);
		NewPlayer.Name();
		ActionPromptOverlay prompt = TapPrompt();
		Assert.Equal("This is your castle: tap a building to see what it does.", prompt.GetComponentInChildren<UILabel>().text);
		// Single requires exactly one highlight marker alongside the first prompt.
		ActionHighlightOverlay marker = UnityEngine.Object.FindObjectsOfType<ActionHighlightOverlay>().Single();
		Assert.Null(TapPrompt(prompt));

		// The castle tapped, as the marker shows: the marker goes, and the tutorial does not come back.
		TileEntity castle = Session.Instance.Profile.World.Entities.Entities.First(e => e.TemplateAsBuilding != null && e.TemplateAsBuilding.type == BuildingType.Castle);
		// Taps the screen point of the castle's centre projected at ground height, the tile's x
		// and y mapping to world x and z.
		Input.Tap(WorldView.Current.Camera.theCamera.WorldToScreenPoint(new Vector3(castle.CenterPosition.x, WorldView.GROUND_OFFSET, castle.CenterPosition.y)));
		EngineLoop.RunUntil(() => false, 1f);
		Assert.True(marker == null && UnityEngine.Object.FindObjectOfType<ActionPromptOverlay>() == null);

		// Nor after a restart: mocked the saved profile keeps its end, online the server does.
		Assert.True(offlineMode == "1" || EngineLoop.RunUntil(() => server.Handled().Any(r => r.setSwitch != null && r.setSwitch.switchId == "first-session-done"), 10f), "the tutorial's end was not sent");
		// After the restart, home is waited for without the world check used by StartAndReachHome.
		App.Instance.Restart();
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "home was not reached again");
		// Five seconds with no prompt show the tutorial stays finished.
		Assert.False(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<ActionPromptOverlay>() != null, 5f), "the tutorial came back");
	}

	[Fact]
	public void AHomeBaseTroopSaysItsLineInASpeechBubble()
	{
		StartAndReachHome("1");

		// The canvas troops walk the home base in their world models, whose personality speaks on
		// the world's tick.
		SpeechBubble bubble = null;
		// Waits up to 10 s for any troop's first line.
		Assert.True(EngineLoop.RunUntil(() => (bubble = UnityEngine.Object.FindObjectOfType<SpeechBubble>()) != null, 10f), "no troop spoke");
		Assert.Equal("Ready for orders!", bubble.GetComponentInChildren<UILabel>().text);
		TroopViewComponent speaker = WorldView.Current.GetComponentsInChildren<TroopViewComponent>()
			.Single(t => t.transform == bubble.GetComponent<TransformTrackingUI>().Target);
		// The speaker must be a canvas troop, carrying CanvasTroopNav.
		Assert.NotNull(speaker.Entity.FindComponent<CanvasTroopNav>());
		// Only one bubble is up at a time.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<SpeechBubble>());
	}
}
