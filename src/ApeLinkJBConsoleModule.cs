using System;
using System.Collections.Generic;
using com.torvinex.apelink;

/// <summary>
/// Offers the in-game log console over the debug console link: the recent log lines, as the game
/// collates them for error reports.
/// </summary>
public class ApeLinkJBConsoleModule : IApeLinkModule
{
	public void Load(Action<IApeLinkCommand> registerCommand)
	{
		registerCommand(new GetConsoleLogCommand());
	}

	public IEnumerable<ApeLinkViewDescriptor> GetViews()
	{
		return new ApeLinkViewDescriptor[]
		{
			new ApeLinkViewDescriptor {
				// The view id matches the command id.
				id = GetConsoleLogCommand.ID,
				data = "views/noSidePanel.js"
			},
		};
	}
}
