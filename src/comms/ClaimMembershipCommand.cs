/*
 * Claims membership of an alliance by id. Execute clears the alliance chats before sending the
 * claim request. When an alliance comes back, HandleResponse adds it to the session, adds the
 * player with the default role and loads the returned contests, then defers to the base handler in
 * every case.
 */
using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;


namespace comms
{
	public class ClaimMembershipCommand : WolfServiceCommand
	{
		private string allianceId;
		
		public static void CreateAndEnqueue(string allianceId) 
		{
			ClaimMembershipCommand cmd = new ClaimMembershipCommand { 
				allianceId = allianceId,
			};
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req) 
		{
			Session.Instance.Chat.ClearAllianceChats();
			
			req.claimMembership = new ReqClaimMembership() {
				allianceId = allianceId,
			};
		}

		internal override void HandleResponse(WolfServiceResp resp) 
		{
			RespClaimMembership respClaim = resp.claimMembership;

			// A null alliance in the response leaves local state untouched.
			if (respClaim.alliance != null) {
				UserProfile profile = Session.Instance.Profile;
				AllianceTO allianceTO = respClaim.alliance;
				Alliance alliance = Session.Instance.Alliances.PopulateFromTO(allianceTO, true);
				alliance.Members.Add(profile, AllianceUtils.GetDefaultRole());
				profile.Contests.PopulateFromTOs(respClaim.contests);
			}
			
			base.HandleResponse(resp);
		}
	}
}
