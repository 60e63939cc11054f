using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The game's log front end. Each call writes one line to the Unity console and hands the same
/// message to every registered Loggable. The arguments are joined without separators, so callers
/// put their own spaces in. Error calls carry an error code; -1 means none was given.
/// </summary>
public static class Logger
{
	/// <summary>
	/// Channel names shared by callers that log through Logger.*Ch.
	/// </summary>
	public static class Channels
	{
		public const string Config = "config";
		public const string Comms = "comms";
		public const string UI = "UI";
		public const string Asset = "asset";
	}

	const int NO_ERROR_CODE = -1;

	static readonly List<Loggable> loggers = new List<Loggable>();

	/// <summary>
	/// Above zero while ProhibitLogger runs its action; nothing is logged then.
	/// </summary>
	static int prohibited;

	/// <summary>
	/// Registers a target; it is initialised once, when first added.
	/// </summary>
	public static void AddLogger(Loggable logger)
	{
		if (logger == null || loggers.Contains(logger)) {
			return;
		}
		logger.Init();
		loggers.Add(logger);
	}

	public static void RemoveLogger(Loggable logger)
	{
		loggers.Remove(logger);
	}

	/// <summary>
	/// Runs the action with all logging switched off, so a noisy pass (such as a simulation run
	/// ahead of time) leaves no lines behind. Calls may nest.
	/// </summary>
	public static void ProhibitLogger(Action action)
	{
		prohibited++;
		try {
			action();
		} finally {
			prohibited--;
		}
	}

	public static void Log(params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.Log(Format(null, objects));
		foreach (var l in Targets()) l.Log(objects);
	}

	public static void Debug(params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.Log(Format(null, objects));
		foreach (var l in Targets()) l.Debug(objects);
	}

	public static void Info(params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.Log(Format(null, objects));
		foreach (var l in Targets()) l.Info(objects);
	}

	public static void Warn(params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.LogWarning(Format(null, objects));
		foreach (var l in Targets()) l.Warn(objects);
	}

	public static void Error(int errorCode, params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.LogError(FormatError(null, errorCode, objects));
		foreach (var l in Targets()) l.Error(errorCode, objects);
	}

	public static void LogCh(string channel, params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.Log(Format(channel, objects));
		foreach (var l in Targets()) l.LogCh(channel, objects);
	}

	public static void DebugCh(string channel, params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.Log(Format(channel, objects));
		foreach (var l in Targets()) l.DebugCh(channel, objects);
	}

	public static void InfoCh(string channel, params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.Log(Format(channel, objects));
		foreach (var l in Targets()) l.InfoCh(channel, objects);
	}

	public static void WarnCh(string channel, params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.LogWarning(Format(channel, objects));
		foreach (var l in Targets()) l.WarnCh(channel, objects);
	}

	public static void ErrorCh(string channel, params object[] objects)
	{
		ErrorCh(channel, NO_ERROR_CODE, objects);
	}

	public static void ErrorCh(string channel, int errorCode, params object[] objects)
	{
		if (prohibited > 0) return;
		UnityEngine.Debug.LogError(FormatError(channel, errorCode, objects));
		foreach (var l in Targets()) l.ErrorCh(channel, errorCode, objects);
	}

	/// <summary>
	/// A stable, non-negative code for an error that came without one. Digits are skipped, so the
	/// same message with different ids or counts in it maps to the same code.
	/// </summary>
	public static int CreateErrorHash(string msg)
	{
		if (string.IsNullOrEmpty(msg)) {
			return 0;
		}
		unchecked {
			int hash = 17;
			foreach (char c in msg) {
				if (char.IsDigit(c)) continue;
				hash = hash * 31 + c;
			}
			return hash & 0x7fffffff;
		}
	}

	/// <summary>
	/// A copy, so a target may add or remove loggers while a message is handed out.
	/// </summary>
	static Loggable[] Targets()
	{
		return loggers.ToArray();
	}

	static string Format(string channel, object[] objects)
	{
		var sb = new StringBuilder();
		if (!string.IsNullOrEmpty(channel)) {
			sb.Append('[').Append(channel).Append("] ");
		}
		if (objects != null) {
			foreach (var o in objects) {
				sb.Append(o == null ? "null" : o.ToString());
			}
		}
		return sb.ToString();
	}

	static string FormatError(string channel, int errorCode, object[] objects)
	{
		var text = Format(channel, objects);
		return errorCode == NO_ERROR_CODE ? text : "(E" + errorCode + ") " + text;
	}
}
