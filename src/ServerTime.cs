using System;

/// <summary>
/// The server's clock, kept as an offset from this device's clock. The offset is set from the
/// server time that each sync carries; until then the device clock is used as it is.
/// </summary>
public class ServerTime
{
	static ServerTime _instance;

	public static ServerTime Instance
	{
		get {
			if (_instance == null) {
				_instance = new ServerTime();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Server clock minus device clock, in milliseconds.
	/// </summary>
	public long serverTimeMsOffset;

	/// <summary>
	/// Takes the server's current time, in Unix milliseconds.
	/// </summary>
	public void SetCurrentTime(long serverTimeMs)
	{
		serverTimeMsOffset = serverTimeMs - DateUtils.DateTimeToUnixMSTimestamp(DateTime.UtcNow);
	}

	/// <summary>
	/// Now on the server's clock, in UTC.
	/// </summary>
	public DateTime GetCurrentTime()
	{
		return DateTime.UtcNow.AddMilliseconds(serverTimeMsOffset);
	}

	/// <summary>
	/// Now on the server's clock, in Unix milliseconds.
	/// </summary>
	public long GetCurrentTimeLong()
	{
		return DateUtils.DateTimeToUnixMSTimestamp(DateTime.UtcNow) + serverTimeMsOffset;
	}

	/// <summary>
	/// A server timestamp, in Unix milliseconds, as the local time on this device's clock.
	/// </summary>
	public DateTime ServerToLocalTime(long serverTimeMs)
	{
		return DateUtils.UnixTimeStampToDateTime(serverTimeMs - serverTimeMsOffset).ToLocalTime();
	}

	public DateTime ServerToLocalTime(ulong serverTimeMs)
	{
		return ServerToLocalTime((long)serverTimeMs);
	}

	/// <summary>
	/// A time on the server's clock as the local time on this device's clock.
	/// </summary>
	public DateTime ServerToLocalTime(DateTime serverTime)
	{
		return ServerToLocalTime(DateUtils.DateTimeToUnixMSTimestamp(serverTime));
	}
}
