/// <summary>
/// Log channel names for Logger.*Ch, as the debug console groups them.
/// </summary>
public static class ConsoleChannel
{
	public const string RESOURCE = "resource";
	public const string UI = "UI";
}
