/// <summary>
/// Error codes reported with Logger.Error and ErrorIncident. Codes written as plain numbers at the
/// call sites stay below 100; the named ones start at 100 so the two never meet.
/// </summary>
public static class ErrorCode
{
	/// <summary>The login sync failed or came back without a player.</summary>
	public const int Sync = 100;
	/// <summary>A config item is missing or refers to something that does not exist.</summary>
	public const int DataItem = 101;
	/// <summary>An input the code does not know how to handle.</summary>
	public const int UnknownInput = 102;
}
