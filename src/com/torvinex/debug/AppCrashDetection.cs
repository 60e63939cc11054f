using UnityEngine;

namespace com.torvinex.debug
{
	/// <summary>
	/// Keeps the screen the app was last taken to in PlayerPrefs, saved at once, so that it is still
	/// there to read after a crash on that screen.
	/// </summary>
	public static class AppCrashDetection
	{
		public const string ScreenPrefKey = "AppCrashDetection.Screen";

		public static void MarkAppScreen(string screen)
		{
			PlayerPrefs.SetString(ScreenPrefKey, screen ?? string.Empty);
			PlayerPrefs.Save();
		}
	}
}
