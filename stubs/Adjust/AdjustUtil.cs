// Stand-in for the Adjust SDK (outside code): AdjustUtil, the SDK's log levels.
namespace com.adjust.sdk
{
	public static class AdjustUtil
	{
		public enum LogLevel
		{
			Verbose,
			Debug,
			Info,
			Warn,
			Error,
			Assert,
		}
	}
}
