namespace com.torvinex.wolf
{
	/// <summary>
	/// The wolf library's log calls. Inside the com.torvinex.wolf namespaces this name is the one
	/// "Logger" finds, so its calls go on to the game's Logger unchanged.
	/// </summary>
	public static class Logger
	{
		public static void Log(params object[] objects) { global::Logger.Log(objects); }
		public static void Debug(params object[] objects) { global::Logger.Debug(objects); }
		public static void Info(params object[] objects) { global::Logger.Info(objects); }
		public static void Warn(params object[] objects) { global::Logger.Warn(objects); }
		public static void Error(int errorCode, params object[] objects) { global::Logger.Error(errorCode, objects); }
		public static void LogCh(string channel, params object[] objects) { global::Logger.LogCh(channel, objects); }
		public static void DebugCh(string channel, params object[] objects) { global::Logger.DebugCh(channel, objects); }
		public static void InfoCh(string channel, params object[] objects) { global::Logger.InfoCh(channel, objects); }
		public static void WarnCh(string channel, params object[] objects) { global::Logger.WarnCh(channel, objects); }
		public static void ErrorCh(string channel, params object[] objects) { global::Logger.ErrorCh(channel, objects); }
		public static void ErrorCh(string channel, int errorCode, params object[] objects) { global::Logger.ErrorCh(channel, errorCode, objects); }
	}
}
