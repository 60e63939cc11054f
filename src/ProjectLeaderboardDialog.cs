/*
 * Opens a donors leaderboard for a project's current and next levels. It uses tabs when both
 * levels exist and the current level took a resource, and a single leaderboard otherwise. The
 * title combines the alliance name with the translated project name.
 */
using UnityEngine;
using System.Collections.Generic;
using comms = com.torvinex.wolf.comms;
using wolf = com.torvinex.wolf;

/*
A list of project donations, for some AllianceProjectStatus.
*/
public class ProjectLeaderboardDialog : BaseDialog
{
	public ProjectLeaderboard NextLeaderboard;
	public ProjectLeaderboard CurrentLeaderboard;
	public ButtonSymbol NextButton;
	public ButtonSymbol CurrentButton;
	public SATabbedUI Tabs;

	public void Setup(AllianceProjects.ProjectStatusPair statuses)
	{
		AllianceProjectStatus current = statuses.Current;
		AllianceProjectStatus next = statuses.Next;
		bool tabbed = (current != null && next != null);
		// If the current level required no resource, nobody donated to it.
		if (tabbed && (current.Template.resourceRequired == null || current.Template.resourceRequired.amount == 0)) {
			tabbed = false;
			current = null;
		}
		// Tabs are visible only when both levels are kept; each tab button is labelled with its
		// level number.
		Tabs.gameObject.SetActive(tabbed);

		string projectName;
		if (tabbed) {
			NextButton.SetText(Lang.Tran("level-n", "Level", next.Template.level.ToString(), "Level [Level]"));
			CurrentButton.SetText(Lang.Tran("level-n", "Level", current.Template.level.ToString(), "Level [Level]"));
			Tabs.SetActiveTab(NextButton);
			projectName = next.Template.upgradePath.name;
		} else {
			// In the single view, only the leaderboard for the status that is present stays
			// active. When current was cleared above, next is non-null, so NextLeaderboard is the
			// one shown.
			if(next == null) {
				CurrentLeaderboard.gameObject.SetActive(true);
					NextLeaderboard.gameObject.SetActive(false);
			}
			if(current == null) {
				CurrentLeaderboard.gameObject.SetActive(false);
					NextLeaderboard.gameObject.SetActive(true);
			}
			// The tabbed title takes the upgrade path name, while the single view takes the
			// template name of next or, failing that, current. This expects at least one status to
			// be non-null.
			projectName = (next ?? current).Template.name;
		}
		Dialog.Title = Lang.Tran(
			"project-leaderboard-title",
			new Dictionary<string, string> {
				{ "AllianceName", Session.Instance.Profile.Alliance.Name },
				{ "ProjectName", Lang.Tran(projectName) }
			},
			"[AllianceName] [ProjectName] Donors");

		// Each leaderboard is set up only when its component is assigned and its status exists, so
		// a level that was dropped above is never bound.
		if (NextLeaderboard && next != null)
		{
			NextLeaderboard.Setup(next);
		}
		if (CurrentLeaderboard && current != null)
		{
			CurrentLeaderboard.Setup(current);
		}
	}
}
