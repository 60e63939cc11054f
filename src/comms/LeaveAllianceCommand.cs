using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// The player leaves the alliance. The membership ends here when the request is built: the
	/// player leaves the member list, the alliance's chats are cleared, and the alliance map, no
	/// longer the player's, sends the player home.
	/// </summary>
	public class LeaveAllianceCommand : WolfServiceCommand
	{
		private string allianceId;

		public static Coroutine StartDepartureSequence()
		{
			LeaveAllianceCommand cmd = new LeaveAllianceCommand();
			return Session.Instance.StartCoroutine(cmd.DepartureCoroutine());
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.leaveAlliance = new ReqLeaveAlliance();

			UserProfile profile = Session.Instance.Profile;
			Alliance alliance = profile.Alliance;
			if (alliance != null) {
				allianceId = alliance.Id;
				alliance.Members.Remove(profile.AllianceMembership);
			}
			profile.SetAllianceMembership(null, null);
			profile.MembershipRequest = null;
			Session.Instance.Chat.ClearAllianceChats();
		}

		private IEnumerator DepartureCoroutine()
		{
			Transition.Lock transitionLock = Transition.Show(TransitionType.QuickLoad);
			WolfServiceResult result = new WolfServiceResult();
			yield return Session.Instance.StartCoroutine(Execute(result));
			transitionLock.Release();

			if (result.Response != null || DeviceSettings.MockedComms) {
				Analytics.TrackEvent("alliance.leave", new Dictionary<string, string>() {
					{ "alliance_id", allianceId },
				});
			} else if (result.Offline) {
				OfflineUtils.ShowOfflineDialog();
			}
		}
	}
}
