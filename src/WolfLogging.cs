using System.Collections.Generic;
using com.torvinex.apelink;
using com.torvinex.profiler;

/// <summary>
/// Game-wide logging switches: which errors are not worth an error report, and the debug console
/// that debug accounts get after login.
/// </summary>
public static class WolfLogging
{
	/// <summary>
	/// Messages that arrive as errors but say nothing about a fault in the game: losing the
	/// connection on a phone is normal, and a failing report must not report itself.
	/// </summary>
	static readonly string[] ignoredErrorTexts = {
		"Failed to send Logstash event",
		"Failed to init logstash",
		"Network is unreachable",
	};

	/// <summary>
	/// Error codes whose reports are dropped. Code 0 is what ThrowNonCritical uses for incidents
	/// that are told to the player rather than reported.
	/// </summary>
	static readonly HashSet<int> ignoredErrorCodes = new HashSet<int> { 0 };

	public static bool IsIgnoredError(string msg)
	{
		if (string.IsNullOrEmpty(msg)) {
			return true;
		}
		foreach (var text in ignoredErrorTexts) {
			if (msg.Contains(text)) {
				return true;
			}
		}
		return false;
	}

	public static bool IsIgnoredErrorCode(int errorCode)
	{
		return ignoredErrorCodes.Contains(errorCode);
	}

	/// <summary>
	/// Opens the debug console for a debug account: the console link with the profiler and log
	/// modules. Does nothing when the console is already up.
	/// </summary>
	public static void StartConsole()
	{
		if (ApeLink.Instance != null) {
			return;
		}
		Logger.Info("Starting debug console");
		ApeLink.Initialise(false);
		ApeLink.Instance.RegisterModule(new ApeLinkProfilerModule());
		ApeLink.Instance.RegisterModule(new ApeLinkJBConsoleModule());
	}
}
