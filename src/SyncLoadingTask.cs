/*
 * Runs the login sync as a coroutine by sending a sync command. On a response that carries a
 * player, it sets server time, saves configs, fills the profile, queues notifications, starts
 * polling and push, then marks login finished. ActiveAttack is kept for the world loading step to
 * read. A failed sync shows the offline dialog or raises a sync error, then stops.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.torvinex.wolf.config;
using UnityEngine;

public class SyncLoadingTask : LoadingTask
{
	public int OverrideTutorialGroup = 0;
	public com.torvinex.wolf.commands.PlayerToAttackTO ActiveAttack { get; private set; }
	
	protected override IEnumerable Load()
	{
		var session = this.GetComponent<Session>();
		var profile = session.Profile;

		SetText(Lang.Tran("loading-sync", "Syncing..."));
		var syncResult = new WolfServiceResult();

		var cmd = new comms.SyncCommand();
		cmd.overrideTutorialGroup = OverrideTutorialGroup;
		yield return session.StartCoroutine(cmd.Execute(syncResult));

		// Only this branch sets ActiveAttack and CommsLoginFinished; every other branch ends the
		// coroutine.
		if (syncResult.Response != null && syncResult.Response.respSync != null && syncResult.Response.respSync.player != null)
		{
			AddProgress(0.1f);

			var sync = syncResult.Response.respSync;
			
			// Set ServerTime
			ServerTime.Instance.SetCurrentTime(syncResult.Response.respSync.serverTime);

			// Language and game configs are saved together, and only when at least one of them
			// came back; the news config is saved on every successful sync.
			if (sync.langConfig != null || sync.gameConfig != null)
			{
				SetText(Lang.Tran("loading-config", "Gathering ancient powers"));
				yield return null;
				
				Config.LangHandle.SetAndSave(sync.langConfig);
				Config.GameHandle.SetAndSave(sync.gameConfig);

				yield return null;
			}
			Config.NewsHandle.SetAndSave(sync.newsConfig);

			AddProgress(0.1f);
			
			SetText(Lang.Tran("loading-postsync", "Unleashing ancient powers"));
			yield return null;
			
			// Store sync in collator

			LogCollator.GetInstance().SetSync(sync);
			
			Logger.InfoCh("comms", "Sync profile", sync.player.villageLayout.entities.Length, sync.player.profile.name, sync.player.profile.nameId);

			// The profile is filled here, before its Clide is logged and its world entities are
			// validated below.
			profile.PopulateFromSync(sync);
			profile.Info.SetVersionSwitch();
			
			DeviceSettings.RegistrationTimestamp = sync.player.profile.registrationTimestamp;
			
			FactionUtils.LoadSFXForFaction();
			
			Logger.InfoCh("comms", "Player clide: ", profile.Clide);

			Analytics.StartSession();
			WolfDevice.UpdateUsingConfig();
			
			ActiveAttack = sync.activeAttack;

			profile.World.Entities.SyncValidatedBuildings();
			// Pending pre-sync live notifications are flushed before the sync's historic and
			// missed notifications are added.
			session.Notifications.FlushPreSyncLiveNotifications();
			session.Notifications.Add(sync.historicNotifications, NotificationPeriod.Historic);
			session.Notifications.Add(sync.missedNotifications, NotificationPeriod.AtSync);
			
			session.Reminders.Invalidate();
			comms.GetContestsCommand.CreateAndEnqueue(); // the sync carries no contests

			Poller.Create(session);
			
			PluginListener.Instance.RegisterForPush();

			if (sync.player.profile.debug)
			{
				WolfLogging.StartConsole();
			}

			if (DeviceSettings.Language == "jp")
			{
				var customFont = Config.UIConfig.customJapanFont;
				if(customFont != null)
				{
					// Waits on the font bundle download. Progress only updates the text and an
					// error is only logged, so the load below still runs and its result is
					// null-checked.
					yield return ResourceLoader.Instance.LoadBundleAsync(customFont.bundle.id, progress =>
					{
						SetText(Lang.Tran("downloading-font", null));
					}, errorStr =>
					{
						Logger.WarnCh("asset", "Error downloading auto bundles: ", errorStr);
					});
					var customFontObject = (GameObject) ResourceLoader.Instance.Load(customFont);
					if (customFontObject != null) {
						FontReplacementSet replacementSet = customFontObject.GetComponent<FontReplacementSet>();
						replacementSet.Replace();
					}
				}
			}

			AddProgress(0.1f);

			yield return null;
			
			// Say we're done with login
			session.CommsLoginFinished = true;
		}
		else if(syncResult.Response == null) {
			// A null response is treated as being offline.
			OfflineUtils.ShowOfflineDialog();
			yield break;
		}
		else if (syncResult.Response.status != com.torvinex.wolf.commands.RespStatus.OK)
		{
			// Reached when the response lacks a sync player; a non-OK status is reported as a sync
			// error first.
			App.Instance.Errors.Throw(new ErrorIncident(ErrorCode.Sync, null, "Sync.status was not ok: " + syncResult.Response.status));
			yield break;
		}
		else if(syncResult.Response.respSync == null || syncResult.Response.respSync.player == null) {
			App.Instance.Errors.Throw(new ErrorIncident(ErrorCode.Sync,null,"Sync had null values."));
			yield break;
		}else {
			OfflineUtils.ShowOfflineDialog();
			yield break;
		}
	}
}
