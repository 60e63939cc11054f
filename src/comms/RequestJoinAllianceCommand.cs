/*
 * Asks the server to let the player join an alliance, and runs the follow-up that the server's
 * answer calls for. StartCoroutine stores the alliance on a new command and runs
 * RequestJoinCoroutine on the session. The coroutine covers the request with a quick-load
 * transition, and Execute puts the alliance's id into the request. The returned membership request
 * goes on the profile, and its status picks the next step: claim the membership, wait, or show a
 * declined dialog.
 */
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// Asks to join an alliance. An open alliance approves at once and the player claims the
	/// membership; otherwise the request waits for the alliance's answer, which the player can
	/// cancel (WaitingJoinAllianceDialog).
	/// </summary>
	public class RequestJoinAllianceCommand : WolfServiceCommand
	{
		private Alliance alliance;

		public static Coroutine StartCoroutine(Alliance alliance)
		{
			RequestJoinAllianceCommand cmd = new RequestJoinAllianceCommand {
				alliance = alliance,
			};
			return Session.Instance.StartCoroutine(cmd.RequestJoinCoroutine());
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.requestMembership = new ReqRequestMembership {
				allianceId = alliance.Id,
			};
		}

		private IEnumerator RequestJoinCoroutine()
		{
			Transition.Lock transitionLock = Transition.Show(TransitionType.QuickLoad);
			WolfServiceResult result = new WolfServiceResult();
			yield return Session.Instance.StartCoroutine(Execute(result));
			// The lock is released before any branch, so the transition ends on every path,
			// including the mocked early exit.
			transitionLock.Release();

			UserProfile profile = Session.Instance.Profile;

			//Workaround for mocked comms: no alliance answers, so the player joins at once.
			if (DeviceSettings.MockedComms) {
				Session.Instance.Chat.ClearAllianceChats();
				alliance.Members.Add(profile, AllianceUtils.GetDefaultRole());
				yield break;
			}

			// Response is null when the service gave nothing back, so resp stays null and the
			// offline or error branch runs.
			RespRequestMembership resp = result.Response != null ? result.Response.requestMembership : null;
			if (resp != null && resp.membershipRequest != null) {
				AllianceMembershipRequestTO request = resp.membershipRequest;
				// Stored before the switch, so the profile keeps the request whatever its status
				// is.
				profile.MembershipRequest = request;
				switch (request.status) {
				case AllianceMembershipRequestTO.AllianceMembershipStatus.Approved:
					ClaimMembershipCommand.CreateAndEnqueue(request.allianceId);
					break;
				case AllianceMembershipRequestTO.AllianceMembershipStatus.Requested:
					WaitingJoinAllianceDialog.Show();
					break;
				// Any status other than Approved or Requested ends up here and is shown as a
				// refusal.
				default:
					BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
						Title = Lang.Tran("joinalliance-declined-title", "New Kingdom!"),
						Headline = Lang.Tran("joinalliance-declined-headline", "Sorry!"),
						Body = Lang.Tran("joinalliance-declined", "alliance", alliance.Name, "[alliance] does not take new members.")
					});
					break;
				}
			} else if (result.Offline) {
				OfflineUtils.ShowOfflineDialog();
			} else {
				App.Instance.Errors.Throw(new ErrorIncident(13, null, "Failed to request membership of alliance " + alliance.Id));
			}
		}
	}
}
