using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;

namespace comms
{
	/// <summary>
	/// Puts a member out of the player's alliance, with a message. The member leaves the list here
	/// when the request is built.
	/// </summary>
	public class KickAllianceMemberCommand : WolfServiceCommand
	{
		private AllianceMember member;
		private string comment;

		public static void CreateAndEnqueue(AllianceMember member, string comment)
		{
			KickAllianceMemberCommand cmd = new KickAllianceMemberCommand {
				member = member,
				comment = comment,
			};
			Session.Instance.Network.Enqueue(cmd);
		}

		/// <summary>
		/// Asks for the message to the member first; the member is kicked only when it is sent.
		/// onDone, when given, hears whether the kick went ahead.
		/// </summary>
		public static void KickWithConfirmation(AllianceMember member, Action<bool> onDone = null)
		{
			MessageEntryDialog.Show(
				Lang.Tran("kick-member-title", "player", member.Name, "Kick [player]"),
				Lang.Tran("kick-member-desc", "player", member.Name, "Tell [player] why they are leaving the Kingdom."),
				Lang.Tran("kick-member-cta", "Kick"),
				dialog => {
					if (dialog.Submitted) {
						CreateAndEnqueue(member, dialog.InputValue);
					}
					if (onDone != null) {
						onDone(dialog.Submitted);
					}
				});
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.kickMember = new ReqKickMember {
				clide = member.Clide,
				comment = comment ?? string.Empty,
			};

			if (member.Members != null) {
				member.Members.Remove(member);
			}
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			if (resp.status == RespStatus.OK) {
				Analytics.TrackEvent("alliance.kick", new Dictionary<string, string>() {
					{ "target_clide", member.Clide },
				});
			}
			base.HandleResponse(resp);
		}
	}
}
