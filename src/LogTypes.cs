/// <summary>
/// Log channel names for Logger.*Ch, by subject.
/// </summary>
public static class LogTypes
{
	public const string CONFIG = "config";
	public const string TROOPS = "troops";
	public const string ANALYTICS = "analytics";
}
