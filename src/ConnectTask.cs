using System;
using System.Collections;
using comms;

/// <summary>
/// Login step that brings the network up, signs the player in and makes the (still empty) profile
/// that the sync then fills. If the server cannot be reached or refuses the sign-in in time, the
/// player is told the game is offline. Once signed in, the store is set up, so purchases left
/// unconsumed by an earlier session are handed to the server.
/// </summary>
public class ConnectTask : LoadingTask
{
	/// <summary>
	/// Seconds to wait for the connection, and then again for the sign-in.
	/// </summary>
	public float TimeoutSeconds = 30f;

	protected override IEnumerable Load()
	{
		var session = GetComponent<Session>();
		var network = session.Network;

		SetText(Lang.Tran("loading-connect", "Connecting..."));
		network.GoOnline();

		var giveUpAt = DateTime.UtcNow.AddSeconds(TimeoutSeconds);
		while (network.Status != WolfNetwork.WolfNetworkStatus.Queueing) {
			if (network.Status == WolfNetwork.WolfNetworkStatus.Shutdown || DateTime.UtcNow > giveUpAt) {
				Logger.WarnCh("comms", "Could not connect, status ", network.Status);
				OfflineUtils.ShowOfflineDialog();
				yield break;
			}
			yield return null;
		}
		AddProgress(0.4f);

		SetText(Lang.Tran("loading-auth", "Signing in..."));
		network.Auth();

		giveUpAt = DateTime.UtcNow.AddSeconds(TimeoutSeconds);
		while (network.Status == WolfNetwork.WolfNetworkStatus.Authenticating) {
			if (DateTime.UtcNow > giveUpAt) {
				break;
			}
			yield return null;
		}
		if (!network.IsOnline()) {
			Logger.WarnCh("comms", "Sign-in failed, status ", network.Status);
			OfflineUtils.ShowOfflineDialog();
			yield break;
		}
		AddProgress(0.4f);

		// The profile is made here and filled by the sync; the home HUD offers any accounts that
		// the sign-in conflicts with.
		if (session.Profile == null) {
			session.Profile = new UserProfile();
		}
		session.ProfileConflicts = network.AuthSettings.Conflicts;
		Logger.InfoCh("comms", "Signed in", network.IsNewVillage() ? " (new village)" : string.Empty);
		WolfIAP.Initialise();
	}
}
