using UnityEngine;

/// <summary>
/// PlayerPrefs kept apart per server environment, so that switching environment (say from a test
/// server to live) does not carry one account's settings over to another. The chosen environment
/// itself is a plain PlayerPrefs setting.
/// </summary>
public static class EnvironmentPrefs
{
	const string ENVIRONMENT_KEY = "Environment";

	/// <summary>
	/// The environment used when none was chosen: the server on this machine.
	/// </summary>
	public const string DEFAULT_ENVIRONMENT = "local";

	public static string environment
	{
		get {
			var env = PlayerPrefs.GetString(ENVIRONMENT_KEY, DEFAULT_ENVIRONMENT);
			return string.IsNullOrEmpty(env) ? DEFAULT_ENVIRONMENT : env;
		}
		set { PlayerPrefs.SetString(ENVIRONMENT_KEY, value); }
	}

	static string Key(string key)
	{
		return environment + "." + key;
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(Key(key));
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(Key(key), defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(Key(key), value);
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(Key(key), defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(Key(key), value);
	}

	/// <summary>
	/// PlayerPrefs has no long, so the value is kept as text.
	/// </summary>
	public static long GetLong(string key, long defaultValue)
	{
		long value;
		var text = PlayerPrefs.GetString(Key(key), null);
		return !string.IsNullOrEmpty(text) && long.TryParse(text, out value) ? value : defaultValue;
	}

	public static void SetLong(string key, long value)
	{
		PlayerPrefs.SetString(Key(key), value.ToString());
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
