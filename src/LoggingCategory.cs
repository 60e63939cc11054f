/// <summary>
/// Error codes for Logger.Error, one per part of the game the error comes from.
/// </summary>
public static class LoggingCategory
{
	public const int AI = 120;
	public const int UI = 121;
}
