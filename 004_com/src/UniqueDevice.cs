using System;
using UnityEngine;

/// <summary>
/// An id for this device that analytics can tell installs apart by: the platform's advertising
/// id where the platform gives one, otherwise an id made for this install and kept in the prefs.
/// </summary>
public static class UniqueDevice
{
	const string INSTALL_ID_KEY = "UniqueDeviceInstallId";

	static string advertisingId;

	public static string GetAdvertisingId()
	{
		if (!string.IsNullOrEmpty(advertisingId)) {
			return advertisingId;
		}
		try {
			using (var client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient"))
			using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
				var info = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", activity);
				advertisingId = info.Call<string>("getId");
			}
		} catch (Exception e) {
			Logger.InfoCh("analytics", "No platform advertising id: ", e.Message);
		}
		if (string.IsNullOrEmpty(advertisingId)) {
			advertisingId = PlayerPrefs.GetString(INSTALL_ID_KEY, null);
			if (string.IsNullOrEmpty(advertisingId)) {
				advertisingId = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(INSTALL_ID_KEY, advertisingId);
			}
		}
		return advertisingId;
	}
}
