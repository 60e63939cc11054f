// Stand-in for the Kochava SDK (outside code): Kochava, the install tracker; it gives this device an id once it has started and keeps the events it is sent.
using System;
using System.Collections.Generic;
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

	static readonly List<KeyValuePair<string, string>> firedEvents = new List<KeyValuePair<string, string>>();

	/// <summary>The events fired so far, oldest first: name and data.</summary>
	public static IList<KeyValuePair<string, string>> FiredEvents
	{
		get { lock (firedEvents) { return firedEvents.ToArray(); } }
	}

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

	/// <summary>Keeps an event with its data (JSON text), as the tracker would send it.</summary>
	public static void FireEvent(string eventName, string eventData)
	{
		lock (firedEvents) { firedEvents.Add(new KeyValuePair<string, string>(eventName, eventData)); }
	}

	public static string GetKochavaDeviceId()
	{
		return deviceId;
	}
}
