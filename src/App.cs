using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The app itself, alive for the whole run: it loads the config at start, keeps the error
/// incident that made it restart (so Main can show it after the restart), restarts the game by
/// reloading the Main scene, and acts on the parameters the app was opened with (for instance
/// from a notification) once the player is logged in.
/// </summary>
public class App : MonoBehaviour
{
	public const string MAIN_SCENE = "Main";

	static App _instance;

	public static App Instance
	{
		get {
			if (_instance == null) {
				_instance = AppUtils.GetOrCreateStaticGameObject<App>("App");
			}
			return _instance;
		}
	}

	public readonly ErrorIncidents Errors = new ErrorIncidents();

	/// <summary>
	/// Parameters the app was opened with; ProcessStartParams handles and clears them.
	/// </summary>
	public readonly Dictionary<string, string> StartParams = new Dictionary<string, string>();

	bool configLoaded;
	bool loggingStarted;
	int restartFrame = -1;

	/// <summary>
	/// Makes the app object, starts error reporting and loads the config. A config that cannot be
	/// loaded becomes an error incident, which Main finds and shows.
	/// </summary>
	public static void EnsureInit()
	{
		var app = Instance;
		if (app.configLoaded) {
			return;
		}

		if (!app.loggingStarted) {
			app.loggingStarted = true;
			Logger.AddLogger(LogstashLogger.Instance);
			LogCollator.GetInstance();
			Config.LangHandle.ConfigChanged += ApplyLanguage;
		}
		ApplyLanguage();

		try {
			var config = Config.Shared;
			if (config == null || config.globals == null) {
				throw new InvalidOperationException("Config has no globals");
			}
			app.configLoaded = true;
			Logger.InfoCh("config", "Config loaded, version ", config.version);
		} catch (Exception e) {
			var incident = new ErrorIncident(12, null, "Config failed to load: " + e.Message);
			incident.ReleatedToAppIntegrity = true;
			app.Errors.RestartOnError = false;
			app.Errors.Throw(incident);
			app.Errors.RestartOnError = true;
		}
	}

	/// <summary>
	/// Fills the string table with the texts of the player's language from the language config
	/// (the last one received, or none yet, when the defaults written in the code are shown).
	/// </summary>
	static void ApplyLanguage()
	{
		var config = Config.LangHandle.HasData ? Config.LangConfig : null;
		var language = config == null ? null : config.GetLanguageById(DeviceSettings.Language);
		SALang.SetStrings(language == null ? null : language.ToDictionary());
	}

	/// <summary>
	/// Starts the game again from the Main scene: the session is stopped, dialogs are closed and
	/// the scene reloaded. A transition lock handed in is released once the reload is under way.
	/// Only the first restart asked for in a frame counts.
	/// </summary>
	public void Restart(Transition.Lock transitionLock = null)
	{
		if (restartFrame == Time.frameCount) {
			if (transitionLock != null) {
				transitionLock.Release();
			}
			return;
		}
		restartFrame = Time.frameCount;
		Logger.Info("Restarting app");

		if (Session.Exists) {
			Session.Instance.Destroy();
		}
		if (RootUI.Exists) {
			RootUI.Instance.CloseAllDialogs();
		}

		Application.LoadLevel(MAIN_SCENE);

		if (transitionLock != null) {
			transitionLock.Release();
		}
	}

	/// <summary>
	/// Acts on the parameters the app was opened with. A local reminder carries the name it is
	/// tracked by ("reminderAnalytic"); opening the app from one is reported.
	/// </summary>
	public void ProcessStartParams()
	{
		if (StartParams.Count == 0) {
			return;
		}
		var parameters = new Dictionary<string, string>(StartParams);
		StartParams.Clear();

		Logger.InfoCh("plugins", "Start params: ", string.Join(", ", ToStrings(parameters)));
		string reminder;
		if (parameters.TryGetValue("reminderAnalytic", out reminder)) {
			Analytics.TrackEvent("notification.open", "reminder", reminder);
		}
	}

	static string[] ToStrings(Dictionary<string, string> parameters)
	{
		var pairs = new List<string>();
		foreach (var p in parameters) {
			pairs.Add(p.Key + "=" + p.Value);
		}
		return pairs.ToArray();
	}

	/// <summary>
	/// Going to the background saves the session and closes its connection; coming back opens it
	/// again.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (!Session.Exists) {
			return;
		}
		if (paused) {
			Session.Instance.Pause();
		} else {
			Session.Instance.Resume();
		}
	}

	void OnDestroy()
	{
		if (_instance == this) {
			_instance = null;
		}
	}
}
