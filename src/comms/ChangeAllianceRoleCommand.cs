/*
 * Changes an alliance member's role ahead of the server. Execute remembers the old role, sends the
 * member's clide with the new role id, and updates the local member right away. HandleResponse
 * then tracks analytics on Ok, shows a not-allowed dialog on NotAllowed, or raises error incident
 * 23 for any other status.
 */
using UnityEngine;

using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;


namespace comms
{
	public class ChangeAllianceRoleCommand : WolfServiceCommand
	{
		private AllianceMember member;
		private AllianceRole newRole;

		/// <summary>
		/// Captured in Execute so the analytics event can report the role held before the local
		/// update.
		/// </summary>
		private AllianceRole oldRole;

		public static void CreateAndEnqueue(AllianceMember member, AllianceRole newRole)
		{
			ChangeAllianceRoleCommand cmd = new ChangeAllianceRoleCommand {
				member = member,
				newRole = newRole
			};
			Debug.Log("Change role of " + member.Name + " (" + member.Clide + ") to " + newRole);

			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			oldRole = member.Role;

			req.changeRole = new ReqChangeRole() {
				clide = member.Clide,
				newRole = AllianceUtils.GetRoleId(newRole)
			};

			// OnChanged is raised only when the role actually differs, so re-sending the same role
			// leaves listeners untouched.
			if (member.Role != newRole)
			{
				member.Role = newRole;
				member.OnChanged();
			}
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			if (resp.changeRole != null)
			{
				if(resp.changeRole.status == RespChangeRole.ChangeRoleStatus.Ok)
				{
					Dictionary<string, string> data = new Dictionary<string, string>();

					data["target_clide"]    = member.Clide;
					if(oldRole != null){
						data["target_old_role"] = oldRole.id;
					}
					if(newRole != null){
						data["target_new_role"] = newRole.id;
					}
					
					Analytics.TrackEvent ("alliance.role.update", data);

				}else if(resp.changeRole.status == RespChangeRole.ChangeRoleStatus.NotAllowed){
					BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
						Title = Lang.Tran("alliance-changerole-notallowed-title", "Role Change"),
						Headline = Lang.Tran("alliance-changerole-notallowed-healine", "Sorry!"),
						Body = Lang.Tran("alliance-changerole-notallowed", "You are not allowed to make this change.")
					});

				}else{
					App.Instance.Errors.Throw(new ErrorIncident(23,null,"Error changing role of "+member.Name+" to "+newRole+" status = "+resp.changeRole.status));
					// Returning here skips base.HandleResponse for any other status. A response
					// without changeRole goes straight to the base handler.
					return;
				}
			}
			
			base.HandleResponse(resp);
		}
	}
}
