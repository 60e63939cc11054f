using System;
using com.torvinex.apelink;

/// <summary>
/// Answers with the recent log lines, oldest first, with a summary of the login sync on top.
/// </summary>
public class GetConsoleLogCommand : ApeLinkCommandNoInput<string>
{
	public const string ID = "JBConsole/GetLog";

	public override string GetID()
	{
		return ID;
	}

	protected override void Execute(Action<string> onResponse)
	{
		onResponse(LogCollator.GetInstance().GetCollatedLogs(true));
	}
}
