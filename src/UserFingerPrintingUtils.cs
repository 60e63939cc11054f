using System.Collections.Generic;

/// <summary>
/// The user fingerprint: one analytics event that ties the ids a player is known by (the device's
/// advertising id and the player's clide) together, sent at session start when the feature is on.
/// </summary>
public static class UserFingerPrintingUtils
{
	public static string GetAdvertisingId()
	{
		return UniqueDevice.GetAdvertisingId();
	}

	public static void SendFingerPrint()
	{
		var parameters = new Dictionary<string, string>();
		parameters[Analytics.Params.USER_FINGERPRINT_ADVERTISING_ID_PARAM] = GetAdvertisingId();
		if (Session.Exists && Session.HasProfile) {
			parameters[Analytics.Params.USER_FINGERPRINT_CLIDE_PARAM] = Session.Instance.Profile.Clide;
		}
		Analytics.TrackEvent(Analytics.Events.USER_FINGERPRINT_EVENT, parameters);
	}
}
