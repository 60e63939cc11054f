using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The player's accounts on the platforms' social services (Google Play, Game Center, Facebook),
/// as far as the player has signed in to them: the ids the server links the player to, the name
/// offered for the base, and achievements. A service the player has not signed in to (or that is
/// turned off in DeviceSettings) gives no id.
/// </summary>
public static class WolfSocial
{
	const string GOOGLE_PLAY_ID_KEY = "SocialId_GooglePlay";
	const string GAME_CENTER_ID_KEY = "SocialId_GameCenter";
	const string FACEBOOK_ID_KEY = "SocialId_Facebook";
	const string USERNAME_KEY = "SocialUsername";
	const string ACHIEVEMENTS_KEY = "SocialAchievements";

	public static string GetGooglePlayId()
	{
		return DeviceSettings.GooglePlayStatus == DeviceSettings.SocialStatus.LoginEnabled ? Stored(GOOGLE_PLAY_ID_KEY) : null;
	}

	public static string GetGameCenterId()
	{
		return DeviceSettings.GameCenterStatus == DeviceSettings.SocialStatus.LoginEnabled ? Stored(GAME_CENTER_ID_KEY) : null;
	}

	public static string GetFacebookId()
	{
		return DeviceSettings.FacebookStatus == DeviceSettings.SocialStatus.LoginEnabled ? Stored(FACEBOOK_ID_KEY) : null;
	}

	/// <summary>
	/// The name of the player's signed-in social account, or null.
	/// </summary>
	public static string GetUsername()
	{
		return Stored(USERNAME_KEY);
	}

	/// <summary>
	/// Marks the quest's achievement as awarded, once.
	/// </summary>
	public static void AwardAchievement(QuestTemplate quest)
	{
		if (quest == null) {
			return;
		}
		var awarded = new List<string>((PlayerPrefs.GetString(ACHIEVEMENTS_KEY, string.Empty)).Split(','));
		if (!awarded.Contains(quest.id)) {
			awarded.Add(quest.id);
			PlayerPrefs.SetString(ACHIEVEMENTS_KEY, string.Join(",", awarded.ToArray()).Trim(','));
			Logger.InfoCh("social", "Achievement awarded: ", quest.id);
		}
	}

	static string Stored(string key)
	{
		var value = PlayerPrefs.GetString(key, null);
		return string.IsNullOrEmpty(value) ? null : value;
	}
}
