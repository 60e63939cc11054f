using JsonFx.Json;

namespace com.torvinex.wolf.commands
{
	/// <summary>
	/// Why a player or an alliance is reported.
	/// </summary>
	public enum ReportReason : int 
	{
		UnknownReportReason = 0, 
		OffensivePlayerName = 1, 
		OffensivePlayerMessage = 2, 
		OffensiveAllianceName = 3, 
	}
} // namespace com.torvinex.wolf.commands
