/// <summary>
/// Error codes for analytics failures.
/// </summary>
public static class WolfErrorCodes
{
	public const int AnalyticsFailed = 140;
	public const int AnalyticsMissingIapParams = 141;
}
