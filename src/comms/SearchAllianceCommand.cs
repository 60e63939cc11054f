using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Looks for alliances by name, of the player's faction; the results come in resp.findAlliance.
	/// </summary>
	public class SearchAllianceCommand : WolfServiceCommand
	{
		private string search;
		private FactionConfig faction;

		public static void Request(string search, Action<WolfServiceResp> onResponse, Action onOffline, FactionConfig faction)
		{
			SearchAllianceCommand cmd = new SearchAllianceCommand {
				search = search,
				faction = faction,
			};
			cmd.Execute(onResponse, onOffline);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.findAlliance = new ReqFindAlliance {
				name = search,
				faction = faction == null ? string.Empty : faction.id,
			};
		}
	}
}
