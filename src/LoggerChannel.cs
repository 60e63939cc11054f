/// <summary>
/// Channel names and error codes used by the analytics code.
/// </summary>
public static class LoggerChannel
{
	public const string Analytics = "analytics";

	/// <summary>Error code: the Android device id could not be read.</summary>
	public const int AndroidID = 110;
}
