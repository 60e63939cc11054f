/// <summary>
/// Log channel names for Logger.*Ch.
/// </summary>
public static class LogChannel
{
	public const string Config = "config";
}
