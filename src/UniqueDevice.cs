using System;
using UnityEngine;

/// <summary>
/// The id analytics knows this device by: the advertising id that Google Play services give the
/// device, read once through the Java bridge. Where that cannot be read (no Play services, or not
/// an Android device) the device gets an id of its own, made once and kept in the preferences.
/// </summary>
public static class UniqueDevice
{
	const string LOCAL_ID_KEY = "UniqueDeviceId";

	static string advertisingId;

	public static string GetAdvertisingId()
	{
		if (advertisingId == null) {
			try {
				var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				var client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
				var info = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", activity);
				advertisingId = info.Call<string>("getId");
			} catch (Exception) {
				// No Java bridge or no Play services: the local id below is used.
			}
			if (string.IsNullOrEmpty(advertisingId)) {
				advertisingId = GetLocalId();
			}
		}
		return advertisingId;
	}

	static string GetLocalId()
	{
		string id = PlayerPrefs.GetString(LOCAL_ID_KEY);
		if (string.IsNullOrEmpty(id)) {
			id = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(LOCAL_ID_KEY, id);
			PlayerPrefs.Save();
		}
		return id;
	}
}
