using JsonFx.Json;

namespace com.torvinex.wolf.commands
{
	/// <summary>
	/// Outcome of a whole response. RELOAD and PLAYING_ON_ANOTHER_DEVICE ask the client to start again.
	/// </summary>
	public enum RespStatus : int 
	{
		UNKNOWN = 0, 
		OK = 1, 
		ERROR = 2, 
		RELOAD = 3, 
		PLAYING_ON_ANOTHER_DEVICE = 4, 
	}
} // namespace com.torvinex.wolf.commands
