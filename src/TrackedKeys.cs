/// <summary>
/// Error codes for troop-progress errors that are tracked in the error reports.
/// </summary>
public static class TrackedKeys
{
	public const int ERROR_ATTEMPTING_TO_LEVEL_UP_TROOP_TO_NONEXISTENT_LEVEL = 130;
	public const int ERROR_ATTEMPTING_TO_LEVEL_UP_TOO_SOON = 131;
	public const int ERROR_MIGRATING_SHUTTLES_LOST_TROOP_CAPACITY = 132;
}
