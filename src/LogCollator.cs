using System;
using System.Collections.Generic;
using System.Text;
using com.torvinex.wolf.commands;
using UnityEngine;

/// <summary>
/// Keeps the most recent console lines, and the last login sync, so that an error report can
/// carry what led up to it. Lines are gathered from Application.logMessageReceived from the first
/// GetInstance call on.
/// </summary>
public class LogCollator
{
	/// <summary>
	/// Lines kept; older ones are dropped first.
	/// </summary>
	public const int MAX_LINES = 200;

	static LogCollator _instance;

	readonly Queue<string> lines = new Queue<string>();
	RespSync sync;
	DateTime syncTime;

	public static LogCollator GetInstance()
	{
		if (_instance == null) {
			_instance = new LogCollator();
		}
		return _instance;
	}

	LogCollator()
	{
		Application.logMessageReceived += HandleLog;
	}

	void HandleLog(string condition, string stackTrace, LogType type)
	{
		var line = DateTime.UtcNow.ToString("HH:mm:ss.fff") + " " + type + ": " + condition;
		if ((type == LogType.Error || type == LogType.Exception) && !string.IsNullOrEmpty(stackTrace)) {
			line += "\n" + stackTrace;
		}
		lock (lines) {
			lines.Enqueue(line);
			while (lines.Count > MAX_LINES) {
				lines.Dequeue();
			}
		}
	}

	/// <summary>
	/// The sync that logged the player in; reports name the player and profile it came with.
	/// </summary>
	public void SetSync(RespSync sync)
	{
		this.sync = sync;
		syncTime = DateTime.UtcNow;
	}

	/// <summary>
	/// The kept lines, oldest first, optionally preceded by a summary of the last sync.
	/// </summary>
	public string GetCollatedLogs(bool includeSync)
	{
		var sb = new StringBuilder();
		if (includeSync) {
			if (sync != null && sync.player != null && sync.player.profile != null) {
				sb.Append("Sync at ").Append(syncTime.ToString("O"))
					.Append(": player ").Append(sync.player.profile.name)
					.Append(" serverTime ").Append(sync.serverTime)
					.Append('\n');
			} else {
				sb.Append("No sync\n");
			}
		}
		lock (lines) {
			foreach (var line in lines) {
				sb.Append(line).Append('\n');
			}
		}
		return sb.ToString();
	}
}
