// Stand-in for the Kochava SDK (outside code): Kochava, the install tracker; it gives this device an id once it has started.
using System;
using UnityEngine;

/// <summary>
/// Tracking starts when the component wakes. The device id is made then and kept for the run;
/// before that it is empty.
/// </summary>
public class Kochava : MonoBehaviour
{
	/// <summary>The app id the tracker starts with.</summary>
	public static string ANDROID_ID_OVERRIDE;

	static string deviceId = string.Empty;

	/// <summary>The app id the running tracker was started with.</summary>
	public static string StartedWithAppId { get; private set; }

	void Awake()
	{
		StartedWithAppId = ANDROID_ID_OVERRIDE;
		if (string.IsNullOrEmpty(deviceId))
		{
			deviceId = "KO" + Guid.NewGuid().ToString("N");
		}
	}

	public static string GetKochavaDeviceId()
	{
		return deviceId;
	}
}
