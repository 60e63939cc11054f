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
/// Notifications, reminders and tutorial triggers of the game started as the host starts it, each
/// test on a fresh engine and data folder.
/// </summary>
[Collection("Engine")]
public class NotificationTests : IDisposable
{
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
	}

	static void StartAndReachHome(string offlineMode)
	{
		PlayerPrefs.SetString("OfflineMode", offlineMode);
		Scenes.Start("Main");
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
	}

	[Fact]
	public void AServerNotificationReachesItsHandler()
	{
		server.Start(0);
		AppConfig.Selected().networkConfig.port = server.Port;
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
		Assert.Contains(Session.Instance.Notifications.Entries, e => e.Period == NotificationPeriod.AtSync && e.Notification.systemMessage != null);
	}

	[Fact]
	public void AReminderIsScheduledForAFinishedBuildingAndClearedWhenItsCategoryIsOff()
	{
		StartAndReachHome("1");
		UserProfile profile = Session.Instance.Profile;
		EntityBuilding building = null;
		profile.World.Entities.ForEachTargetableBuilding(b => {
			if (building == null && !b.WorkInProgress && b.FindNextLevel() != null && b.FindNextLevel().upgradeSecs > 60) {
				building = b;
			}
			return true;
		});
		Assert.NotNull(building);
		comms.StartUpgradeBuildingCommand.CreateAndEnqueue(building, building.FindNextLevel());
		EngineLoop.RunFrames(5);
		Assert.True(building.WorkInProgress);

		profile.SendDisabledNotifications();
		EngineLoop.RunFrames(2);
		DateTime finish = DateTime.UtcNow + building.GetTimeRemainingToFinish();
		Assert.Contains(PluginListener.Instance.Scheduled, n => Math.Abs((n.Time.ToUniversalTime() - finish).TotalSeconds) < 5);

		profile.snsPreferenceTO.disabledNotifications = new[] { NotificationPref.BuildingNotification };
		profile.SendDisabledNotifications();
		EngineLoop.RunFrames(2);
		Assert.DoesNotContain(PluginListener.Instance.Scheduled, n => Math.Abs((n.Time.ToUniversalTime() - finish).TotalSeconds) < 5);
	}

	[Fact]
	public void ATutorialActionSequenceRunsItsActionsInOrderWhenItsTriggerFires()
	{
		StartAndReachHome("1");
		UserProfile profile = Session.Instance.Profile;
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
		Assert.False(profile.Info.HasSwitch("tut-first"));

		profile.World.Triggers.TriggerBuildingCompleteEvent();
		Assert.True(profile.Info.HasSwitch("tut-first"));
		Assert.False(profile.Info.HasSwitch("tut-second"));
		Assert.True(EngineLoop.RunUntil(() => profile.Info.HasSwitch("tut-second"), 5f), "the sequence did not go on after its wait");
		Assert.Empty(Session.Instance.Actions.Running);
	}
}
