/*
 * Dialog shown when an alliance project finishes. Show loads the prefab, adds it to the root UI
 * and builds a project status from the transfer object. Start then fills the title, the first
 * perk's texts when that perk is a value modifier, the portrait, and the donation entries.
 * Donations are shown only when there are some, after requesting the alliance member list if it
 * was not yet loaded.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using comms;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Object = UnityEngine.Object;

public class AllianceProjectCompleteDialog : BasicDialog
{
	[SerializeField] ProjectLeaderboardDonation topContributor;
	[SerializeField] ProjectLeaderboardDonation myContribution;
	[SerializeField] PortraitPanelSymbol projectPortrait;
	[SerializeField] UILabel title;
	[SerializeField] UILabel subtitle;
	[SerializeField] UILabel sectionTitle;
	[SerializeField] UILabel rewardAmount;
	[SerializeField] UILabel projectDescription;

	[SerializeField] GameObject reward;
	[SerializeField] GameObject statBoost; // only used for project with perks
	[SerializeField] GameObject descOnly; // only used for projects without perks
	[SerializeField] MonoBehaviour disableBehavior;

	AllianceProjectStatus project;

	public static AllianceProjectCompleteDialog Show(AllianceProjectStatusTO project)
	{
		Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.allianceProjectCompleteDialog);
		AllianceProjectCompleteDialog dialog = RootUI.AddDialogPrefab<AllianceProjectCompleteDialog>(prefab);

		// The status is set right after the dialog is added, ahead of Start, which reads it.
		dialog.project = new AllianceProjectStatus(project.projectTemplateId);
		dialog.project.PopulateFromTO(project);
		return dialog;
	}

	protected override void Start()
	{
		base.Start();

		var profile = Session.Instance.Profile;
		var projectTemplate = project.Template;

		disableBehavior.enabled = false;

		reward.SetActiveIfExists(false);

		var args = new Dictionary<string, string>()
		{
			{ "project", Lang.Tran(projectTemplate.name).ToUpper() },
			{ "level", projectTemplate.level.ToString() },
		};

		title.Populate(Lang.Tran("project-complete-title"));

		#region Project Reward

		// Projects with perks show the stat-boost section. Texts are filled only when the first
		// perk is a ValueModifierPerk, whose value is also passed as a percentage, e.g. 0.5 gives
		// 50.
		if ( projectTemplate.perks.Length > 0 )
		{
			statBoost.SetActiveIfExists(true);
			descOnly.SetActiveIfExists(false);

			var first = projectTemplate.perks[0];
			if (first is ValueModifierPerk)
			{
				var vm = (ValueModifierPerk)first;
				args.Add("value", string.Empty + vm.value);
				args.Add("percentage", string.Empty + (vm.value * 100));

				// Localisation keys are built from the perk type, with English fallbacks.
				sectionTitle.Populate(Lang.Tran(string.Concat("perk-", vm.perkType, "-complete", "-sectiontitle"), args, string.Concat(vm.perkType, " INCREASED TO")));
				rewardAmount.Populate(Lang.Tran(string.Concat("perk-", vm.perkType, "-amount"), args, "[value]"));
				subtitle.Populate(Lang.Tran("project-complete-subtitle", args));
			}
		}

		#endregion

		// Check for donations
		topContributor.gameObject.SetActive(false);
		// Both entries start hidden, and only PopulateDonations shows them.
		myContribution.gameObject.SetActive(false);

		if (project.Donations != null && project.Donations.Count > 0)
		{
			if (!profile.Alliance.Members.Loaded)
			{
				// The failure callback is empty, so the entries stay hidden if the request fails.
				GetAllianceMembersCommand.Request(profile.Alliance, resp => { PopulateDonations(); }, () =>
				{
				});
			}
			else
				PopulateDonations();
		}

		// Populate portrait panel
		if (projectPortrait != null)
			projectPortrait.SetTemplate(projectTemplate);
	}

	public void PopulateDonations()
	{
		var player = Session.Instance.Profile;

		var projectTemplate = project.Template;

		// The top contributor is the first sorted donation, shown at rank 1. The player's entry
		// appears only if the player donated, ranked at index plus one, e.g. index 2 gives rank 3.
		var donations = project.GetSortedDonations();
		{
			topContributor.gameObject.SetActive(true);

			topContributor.UpdateDonation(1, projectTemplate, donations.First());

			int myRank = donations.FindIndex(d => d.clide == player.Clide);
			if (myRank != -1)
			{
				var myDonation = donations[myRank];

				myContribution.gameObject.SetActive(true);
				myContribution.UpdateDonation(myRank + 1, projectTemplate, myDonation);
			}
		}
	}

}
