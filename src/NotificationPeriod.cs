/// <summary>
/// When a notification reached the client: Live while playing, AtSync when it was missed while
/// away and came with the login sync, Historic for older ones that the sync lists for the record.
/// </summary>
public enum NotificationPeriod
{
	Live,
	AtSync,
	Historic,
}
