/*
 * Creates an alliance with the given name. StartCoroutine runs the command as a coroutine on the
 * session rather than through the queue, and Execute sends the name and spends the configured
 * creation cost. The coroutine waits for the result and then calls
 * CreateAllianceDialog.PlayerCanJoinAlliance. When an alliance was created, it registers it, adds
 * the player as creator and tracks analytics; otherwise it shows the offline dialog or raises
 * error incident 11.
 */
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;


namespace comms
{
	public class CreateAllianceCommand : WolfServiceCommand
	{
		private string allianceName;

		public static Coroutine StartCoroutine(string allianceName) 
		{
			CreateAllianceCommand cmd = new CreateAllianceCommand() {
				allianceName = allianceName,
			};
			return Session.Instance.StartCoroutine(cmd.CreateAllianceCoroutine());
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.createAlliance = new ReqCreateAlliance() {
				name = allianceName,
			};

			UserProfile profile = Session.Instance.Profile;
			profile.Resources.Spend(Config.Shared.globals.allianceCreateCost);
		}

		private IEnumerator CreateAllianceCoroutine() 
		{
			WolfServiceResult result = new WolfServiceResult();
			yield return Session.Instance.StartCoroutine(Execute(result));
			CreateAllianceDialog.PlayerCanJoinAlliance();
			RespCreateAlliance createdAlliance = result.Response != null ? result.Response.createAlliance : null;

			//Workaround for mocked comms
			if (DeviceSettings.MockedComms) {
				// With mocked comms, any response is replaced by a random id from 1 to 99999,
				// since Random.Range with ints excludes the upper bound.
				createdAlliance = new RespCreateAlliance() {
					allianceId = UnityEngine.Random.Range(1,100000).ToString()
				};
			}

			if (createdAlliance != null) {
				UserProfile profile = Session.Instance.Profile;
                // The id of a returned alliance object is preferred; the bare allianceId is used
                // only when no alliance object came back.
                Alliance alliance = Session.Instance.Alliances.GetOrCreate(createdAlliance.alliance == null ? createdAlliance.allianceId : createdAlliance.alliance.id, allianceName);
                if (createdAlliance.alliance != null) {
                    alliance.PopulateFromTO(createdAlliance.alliance);
                }
				// The player is added as creator only when not already a member of this alliance.
				if (profile.Alliance == null || profile.Alliance != alliance) {
					alliance.Members.Add(profile, AllianceUtils.GetCreatorRole());
				}

				Analytics.TrackFBEvent("CreatedAlliance", null);
				Analytics.TrackEvent("alliance.create", new System.Collections.Generic.Dictionary<string, string>() {
					{ "alliance_id", alliance.Id },
					{ "alliance_name", alliance.Name },
				});
			} else if (result.Offline) {
				OfflineUtils.ShowOfflineDialog();
			} else {
				App.Instance.Errors.Throw(new ErrorIncident(11, null, "Failed to create alliance"));
			}
		}
	}
}
