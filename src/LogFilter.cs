/// <summary>
/// Error codes for Logger.Error where no more specific code applies.
/// </summary>
public static class LogFilter
{
	public const int UNKNOWN = -1;
}
