using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.commands;

/// <summary>
/// Login step that asks the server, before the full sync, which faction the player is in, so the
/// faction's asset bundles can be downloaded while the rest of the login goes on. It only runs
/// when the last load did not succeed on this version or the startup bundles are not cached.
/// </summary>
public class PresyncTask : LoadingTask
{
	/// <summary>
	/// The task that downloads the player's own bundles; it is given the faction's bundles.
	/// </summary>
	public BundleLoadingTask BundleTaskForPresync;

	protected override IEnumerable Load()
	{
		var session = GetComponent<Session>();
		SetText(Lang.Tran("loading-presync", "Preparing..."));

		var result = new WolfServiceResult();
		var cmd = new comms.PreSyncCommand();
		yield return session.StartCoroutine(cmd.Execute(result));

		if (result.Response == null || result.Response.preSync == null) {
			Logger.WarnCh("load", "Presync gave no answer; the faction bundles load after the sync");
			yield break;
		}
		AddProgress(0.5f);

		var faction = Config.Shared.GetFactionConfigById(result.Response.preSync.faction);
		if (faction != null) {
			DeviceSettings.LastFaction = faction;
			if (BundleLoader.UseAssetBundles() && BundleTaskForPresync != null) {
				var bundleNames = new List<string>();
				FactionUtils.GetPreloadAssetBundleNames(faction, bundleNames);
				BundleTaskForPresync.SetBundleNames(bundleNames);
			}
		}
	}
}
