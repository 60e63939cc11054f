using System;
using System.Collections.Generic;

/// <summary>
/// Unix timestamps and the time spans shown to the player. Timestamps are UTC; the plain
/// "UnixTimeStamp" ones are in milliseconds, as the server sends them.
/// </summary>
public static class DateUtils
{
	static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static DateTime UnixTimeStampToDateTime(long unixTimeStampMs)
	{
		return Epoch.AddMilliseconds(unixTimeStampMs);
	}

	public static DateTime UnixTimeStampSecondsToDateTime(long unixTimeStampSeconds)
	{
		return Epoch.AddSeconds(unixTimeStampSeconds);
	}

	public static long DateTimeToUnixMSTimestamp(this DateTime dateTime)
	{
		return (long)(dateTime.ToUniversalTime() - Epoch).TotalMilliseconds;
	}

	/// <summary>
	/// Seconds since the epoch, with the fraction.
	/// </summary>
	public static float DateTimeToUnixTimestampFloat(DateTime dateTime)
	{
		return (float)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
	}

	public static string CreateFriendlyTimeSpanString(int seconds)
	{
		return CreateFriendlyTimeSpanString(TimeSpan.FromSeconds(seconds));
	}

	public static string CreateFriendlyTimeSpanString(int seconds, string finishedString)
	{
		return CreateFriendlyTimeSpanString(TimeSpan.FromSeconds(seconds), finishedString);
	}

	/// <summary>
	/// The two largest units that are not zero, e.g. "1d 4h", "4h 12m" or "12m 5s". A span that has
	/// run out shows finishedString when one is given. Without seconds the smallest unit shown is
	/// the minute, rounded up so that a few seconds left still read "1m".
	/// </summary>
	public static string CreateFriendlyTimeSpanString(TimeSpan timeSpan, string finishedString = null, bool useSeconds = true)
	{
		if (timeSpan.Ticks <= 0 && finishedString != null) {
			return finishedString;
		}
		var parts = Units(timeSpan, useSeconds);
		if (parts.Count > 2) {
			parts.RemoveRange(2, parts.Count - 2);
		}
		return string.Join(" ", parts.ToArray());
	}

	/// <summary>
	/// Only the largest unit that is not zero, e.g. "4h".
	/// </summary>
	public static string CreateShortTimeSpanString(TimeSpan timeSpan, string finishedString = null)
	{
		if (timeSpan.Ticks <= 0 && finishedString != null) {
			return finishedString;
		}
		return Units(timeSpan, true)[0];
	}

	/// <summary>
	/// A clock, e.g. "04:12:05", with the days in front when there are any: "1d 04:12:05".
	/// </summary>
	public static string CreateFullTimeSpanString(TimeSpan timeSpan)
	{
		if (timeSpan.Ticks < 0) {
			timeSpan = TimeSpan.Zero;
		}
		var clock = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		if (timeSpan.Days > 0) {
			return Unit("time-days-short", timeSpan.Days, "[Number]d") + " " + clock;
		}
		return clock;
	}

	static List<string> Units(TimeSpan timeSpan, bool useSeconds)
	{
		if (timeSpan.Ticks < 0) {
			timeSpan = TimeSpan.Zero;
		}
		if (!useSeconds && timeSpan.Seconds > 0) {
			timeSpan = new TimeSpan(timeSpan.Days, timeSpan.Hours, timeSpan.Minutes + 1, 0);
		}

		var parts = new List<string>();
		if (timeSpan.Days > 0) {
			parts.Add(Unit("time-days-short", timeSpan.Days, "[Number]d"));
		}
		if (timeSpan.Hours > 0) {
			parts.Add(Unit("time-hours-short", timeSpan.Hours, "[Number]h"));
		}
		if (timeSpan.Minutes > 0) {
			parts.Add(Unit("time-minutes-short", timeSpan.Minutes, "[Number]m"));
		}
		if (useSeconds && timeSpan.Seconds > 0) {
			parts.Add(Unit("time-seconds-short", timeSpan.Seconds, "[Number]s"));
		}
		if (parts.Count == 0) {
			parts.Add(useSeconds ? Unit("time-seconds-short", 0, "[Number]s") : Unit("time-minutes-short", 0, "[Number]m"));
		}
		return parts;
	}

	static string Unit(string key, int amount, string fallback)
	{
		return Lang.Tran(key, "Number", amount.ToString(), fallback);
	}
}
