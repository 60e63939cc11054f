using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Fetches an alliance's members into its member list, which is updated before the callers hear
	/// of the response.
	/// </summary>
	public class GetAllianceMembersCommand : WolfServiceCommand
	{
		private Alliance alliance;
		private int count;

		/// <summary>
		/// At most count members, the best first; -1 for all of them.
		/// </summary>
		public static void Request(Alliance alliance, Action<WolfServiceResp> onResponse, Action onOffline, int count = -1)
		{
			GetAllianceMembersCommand cmd = new GetAllianceMembersCommand {
				alliance = alliance,
				count = count,
			};
			cmd.Execute(onResponse, onOffline);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.getAllianceMembers = new ReqGetAllianceMembers {
				allianceId = alliance.Id,
				count = count,
			};
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			if (resp.getAllianceMembers != null) {
				alliance.Members.Requests = resp.getAllianceMembers.requests;
				alliance.Members.PopulateFromTOs(resp.getAllianceMembers.members, count <= 0);
			}
			base.HandleResponse(resp);
		}

		/// <summary>
		/// Mocked comms have no server: the members known here are all the alliance has.
		/// </summary>
		internal override void HandleMocked()
		{
			CreateRequest(0);
			alliance.Members.Load();
			HandleResponse(new WolfServiceResp());
		}
	}
}
