/*
 * Shows one project status's donations as a ranked list in a pooled table. The list is rebuilt
 * whenever the status raises Updated or the alliance member data finishes loading. Setup moves the
 * Updated subscription from any earlier status to the new one and fills the table at once if the
 * object is active; otherwise OnEnable fills it later. Filling also asks the server for donations
 * when the status holds none yet.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using wolf = com.torvinex.wolf;

/*
A list of project donations, for some AllianceProjectStatus.
*/
public class ProjectLeaderboard : MonoBehaviour
{
	public SAPooledUITable Grid;
	public ProjectLeaderboardDonation Prefab;

	AllianceProjectStatus Status;

	public void Setup(AllianceProjectStatus status)
	{
		if (Status != null)
		{
			Status.Updated -= UpdateStatus;
			Grid.RemoveAll();
		}

		Status = status;

		Status.Updated += UpdateStatus;
		if(this.gameObject.activeInHierarchy) {
			EnsurePopulated();
		}
	}

	public void OnEnable()
	{
		if (Status != null)
		{
			EnsurePopulated();
		}
	}

	void EnsurePopulated()
	{
		UpdateStatus();

		Alliance alliance = Session.Instance.Profile.Alliance;
		if (Status.Donations == null)
		{
			comms.GetAllianceProjectsCommand.Request(alliance, Status.Template.id, (wolf.commands.WolfServiceResp resp) => { }, () => { });
		}

		if (!alliance.Members.Loaded)
		{
			alliance.Members.Load(UpdateStatus);
		}
	}

	void UpdateStatus()
	{
		if (!this) { return; } // the members may load after the leaderboard closed
		List<DonationData> list = (Status.Donations ?? new List<wolf.model.AllianceProjectDonationTO>()).OrderByDescending(
			(wolf.model.AllianceProjectDonationTO d) => d.donated).Select(
				(wolf.model.AllianceProjectDonationTO d) => new DonationData()
				{
					Donation = d
				}).ToList();
		// Positions are 1-based in descending donated order: for example, donations of 50, 120 and
		// 80 become 1 for 120, 2 for 80 and 3 for 50.
		for (int i = 0; i < list.Count; i++)
		{
			list[i].Position = i + 1;
		}

		Grid.Populate(Prefab, list, (ProjectLeaderboardDonation ui, DonationData donationData) =>
		{
			ui.UpdateDonation(donationData.Position, Status.Template, donationData.Donation);
		});
	}

	private class DonationData
	{
		public int Position;
		public wolf.model.AllianceProjectDonationTO Donation;
	}

	void OnDestroy()
	{
		if (Status != null)
		{
			Status.Updated -= UpdateStatus;
		}
	}
}
