using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's fingerprint for analytics: its advertising id with the device's make, system and
/// screen, sent once a session when the config turns user fingerprinting on.
/// </summary>
public static class UserFingerPrintingUtils
{
	public static string GetAdvertisingId()
	{
		return UniqueDevice.GetAdvertisingId();
	}

	public static void SendFingerPrint()
	{
		var parameters = new Dictionary<string, string> {
			{ "dvce_ad_id", GetAdvertisingId() },
			{ "dvce_model", WolfDevice.Model },
			{ "dvce_os", SystemInfo.operatingSystem },
			{ "dvce_screen", Screen.width + "x" + Screen.height },
			{ "dvce_mem", SystemInfo.systemMemorySize.ToString() },
		};
		Analytics.TrackEvent("user.fingerprint", parameters);
	}
}
