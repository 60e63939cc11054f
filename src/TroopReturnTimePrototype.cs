using JsonFx.Json;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/*
 * Controls how long individual troops can left before being able to be used again.
 */
public class TroopReturnTimePrototype {

	/// <summary>
	/// PlayerPrefs key holding the JSON map of upgrade path id to the time, in ms, when that troop
	/// may be used again.
	/// </summary>
	private const string DEPLOY_TIME_PREF_ID = "troop_deploy_times_prototype";

	private static Dictionary<string, long> nextAvailableTimes;


	private static void EnsureLastDeployTimes() {
		// Loads lazily once per run; a missing, empty or unparseable pref leaves an empty map, so
		// every troop starts rested.
		if (nextAvailableTimes == null) {
			//Load from last time played.
			try {
				var lastDeployString = PlayerPrefs.GetString(DEPLOY_TIME_PREF_ID);
				if (!string.IsNullOrEmpty(lastDeployString)) {
					nextAvailableTimes = JsonReader.Deserialize<Dictionary<string, long>>(lastDeployString);
				}
			} catch (System.Exception) {
				//parse fails? fine, just go with a new dictionary.
			}

			if (nextAvailableTimes == null) {
				//not yet initalised.
				nextAvailableTimes = new Dictionary<string, long>();
			}
		}
	}

	private static void PersistLastDeployTimes() {
		if (nextAvailableTimes != null) {
			try {
				var json = JsonWriter.Serialize(nextAvailableTimes);
				PlayerPrefs.SetString(DEPLOY_TIME_PREF_ID, json);
			} catch (System.Exception) {
				//persisting time fails, nothing to worry about.
			}
		}
	}


	public static void OnDeployTroop(TroopTemplate troop) {

		if (troop != null && troop.troopUpgradePath != null) {
			EnsureLastDeployTimes();

			var upgradePath = troop.troopUpgradePath;

			// Keyed by upgrade path id, so redeploying any level of the same path overwrites its
			// time. Example: now 1,000,000 ms with returnTimeSeconds 30 gives 1,030,000.
			nextAvailableTimes[upgradePath.id] = ServerTime.Instance.GetCurrentTimeLong() + ((troop.returnTimeSeconds * 1000)); //get the current time, add return time in MS.

			// Written after every deploy so rest timers survive an app restart.
			PersistLastDeployTimes();
		}
	}

	public static TimeSpan TimeRemainingForTroop(TroopUpgradePath troop) {
		if (troop != null) {
			EnsureLastDeployTimes();
			var upgradePath = troop.id;
			if (nextAvailableTimes.ContainsKey(upgradePath)) {
				var time = nextAvailableTimes[upgradePath];
				var timeInMSRemaining = time - ServerTime.Instance.GetCurrentTimeLong();
				// A time already past counts as fully rested rather than a negative wait.
				if (timeInMSRemaining < 0) { //it's in the past somehow
					return TimeSpan.Zero;
				} else {
					return TimeSpan.FromMilliseconds(timeInMSRemaining);
				}
			}
		}
		// Null troops and never-deployed troops have no wait.
		return TimeSpan.Zero;
	}

	/// <summary>
	/// returns true when the troop has rested long enough.
	/// </summary>
	/// <returns><c>true</c> if this instance can troop be used the specified troop; otherwise, <c>false</c>.</returns>
	/// <param name="troop">Troop.</param>
	public static bool CanTroopBeUsed(TroopUpgradePath troop) {
		return TimeRemainingForTroop(troop) <= TimeSpan.Zero;
	}


	public static string GetTroopUnavailableReasonString(TroopUpgradePath troopUpgradePath) {
		if (troopUpgradePath != null && troopUpgradePath.troopIdentity != null) {
			var remainingTime = TimeRemainingForTroop(troopUpgradePath);
			var friendlyTime = DateUtils.CreateFriendlyTimeSpanString(remainingTime);
			var localisedTroopName = Lang.Tran(troopUpgradePath.troopIdentity.name);
			return Lang.Tran("specific_troop_return_time_not_met", new Dictionary<string, string> { { "troop", localisedTroopName }, { "time", friendlyTime } }, "[troop] needs to rest for [time]");
		}
		return string.Empty;
	}


	public static bool IsReturnTimeEnabled() {
		var enabled = ConfigUtils.Resolve(Config.Shared.feature.troopReturnTimes, false);
		return enabled;
	}
}
