using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Fetches how far an alliance's projects have come, and the donors of one project level when
	/// one is named. The alliance's projects are updated before the callers hear of the response.
	/// </summary>
	public class GetAllianceProjectsCommand : WolfServiceCommand
	{
		private Alliance alliance;
		private string projectTemplateId;

		public static void Request(Alliance alliance, Action<WolfServiceResp> onResponse, Action onOffline)
		{
			Request(alliance, null, onResponse, onOffline);
		}

		public static void Request(Alliance alliance, string projectTemplateId, Action<WolfServiceResp> onResponse, Action onOffline)
		{
			GetAllianceProjectsCommand cmd = new GetAllianceProjectsCommand {
				alliance = alliance,
				projectTemplateId = projectTemplateId,
			};
			cmd.Execute(onResponse, onOffline);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.getAllianceProjects = new ReqGetAllianceProjects {
				allianceId = alliance.Id,
				projectTemplateId = projectTemplateId ?? string.Empty,
			};
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			if (resp.getAllianceProjects != null) {
				alliance.Projects.PopulateFromTOs(resp.getAllianceProjects.projects);
			}
			base.HandleResponse(resp);
		}

		/// <summary>
		/// Mocked comms have no server: the projects stand as they are known here.
		/// </summary>
		internal override void HandleMocked()
		{
			CreateRequest(0);
			alliance.Projects.SetLoaded();
			HandleResponse(new WolfServiceResp());
		}
	}
}
