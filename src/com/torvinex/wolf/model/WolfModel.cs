/*
 * Declares int-backed model enums for ad identifier kind, log level, verification status and war
 * node outcome, each with explicit numbers.
 */
using JsonFx.Json;

namespace com.torvinex.wolf.model
{
	public enum AdsIdType : int 
	{
		IDFA = 1, 
		ADID = 2, 
		Undefined = 3, 
	}

	public enum LogLevel : int 
	{
		Log_None = 0, 
		Log_Debug = 1, 
	}

	public enum VerificationType : int 
	{
		NotVerified = 0, 
		Verified = 1, 
		TorviNex = 2, 
	}

	public enum WarNodeState : int 
	{
		NotStarted = 0, 
		Won = 1, 
		Lost = 2, 
	}
} // namespace com.torvinex.wolf.model
