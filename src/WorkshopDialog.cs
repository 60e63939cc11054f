using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using valvivex;
using comms = com.torvinex.wolf.comms;
using wolf = com.torvinex.wolf;

public partial class WorkshopDialog : BaseDialog {
	private const string MAIN_PREFAB_RESOURCE = "UI/dialogs/WorkshopDialog";

	private List<WorkshopDialogProject> items = new List<WorkshopDialogProject>();

	public WorkshopDialogProject ItemPrefab;
	public ProjectDialog ProjectDialogPrefab;
	public BooleanSwitcher LoadingSwitcher;
	public SAUIGrid Grid;
	/// <summary>
	/// Set by the project event and cleared in UpdateProjectStatuses. Several updates within one
	/// frame cause one rebuild.
	/// </summary>
	private bool invalidated;

	public static WorkshopDialog Show() {
		Logger.LogCh("UI", "WorkshopDialog.Show");
		GameObject dialogPrefab = (GameObject)ResourceLoader.Instance.Load(MAIN_PREFAB_RESOURCE);
		var dialog = RootUI.AddDialogPrefab<WorkshopDialog>(dialogPrefab);
		dialog.Setup();
		return dialog;
	}

	protected override string GetTrackingAppFunnelPage() {
		return "workshop";
	}

	/// <summary>
	/// Only marks the list dirty; the next Update does the rebuild.
	/// </summary>
	private void OnProjectStatusChanged()
	{
		Logger.LogCh("UI", "WorkshopDialog.OnProjectStatusChanged");
		invalidated = true;
	}

	protected override void Update()
	{
		base.Update();

		if (invalidated)
		{
			UpdateProjectStatuses();
		}
	}

	void OnDestroy()
	{
		// Checked so teardown never creates or touches a session that is already gone.
		if (Session.Exists)
		{
			Alliance myAlliance = Session.Instance.MyAlliance;
			if (myAlliance != null)
			{
				myAlliance.Projects.ProjectsUpdated -= OnProjectStatusChanged;
			}
		}
	}

	void UpdateProjectStatuses()
	{
		// Upon destruction, Update() can still get invoked on this dialog?
		// Special-case for this avoids null pointer exceptions. :-/
		if (!this)
		{
			return;
		}
		// Cleared before rebuilding, so an event raised during the rebuild schedules another one.
		invalidated = false;
		Logger.LogCh("UI", "WorkshopDialog.UpdateProjectStatuses");

		Alliance alliance = Session.Instance.Profile.Alliance;
		if (LoadingSwitcher)
		{
			LoadingSwitcher.SetSwitch(alliance.Projects.Loaded);
		}
		
		var projects = alliance.Projects.GetProjectStatusPairs();
		//Filter out invisible projects
		var visibleProjects = projects.FindAll(p => {
			// Hidden only when an extension has key "hidden" and value exactly "true". The current
			// level's template is checked if there is one, otherwise the next level's.
			return !((p.Current ?? p.Next).Template.extensions.Any(e => {
				return e.key == "hidden" && e.value == "true";
			}));
		});
		// Order: incomplete before complete (false sorts first). Then those whose predicate
		// passes. Then higher progress first. Each pair is judged by its next level if present.
		visibleProjects.Sort((pairA, pairB) =>
		{
			AllianceProjectStatus a = pairA.Next ?? pairA.Current;
			AllianceProjectStatus b = pairB.Next ?? pairB.Current;

			int rtn = a.Complete.CompareTo(b.Complete);
			if (rtn != 0) return rtn;

			rtn = b.EvaluatePredicate().CompareTo(a.EvaluatePredicate());
			if(rtn != 0) return rtn;

			return -a.Progress.CompareTo(b.Progress);
		});

		// Auto-completion runs before rows are drawn, so rows show the state after it.
		visibleProjects.ForEach(statuses => {
			(statuses.Next ?? statuses.Current).TryAutoComplete();
		});

		ContentFiller.ContentFill(
			Grid, ItemPrefab, items, visibleProjects,
			(ui, statuses) =>
			{
				ui.Setup(statuses.Current, statuses.Next);

				// Set up the button.
				ui.Button.ResetOnClick((ButtonSymbol sym) => {
					// Open the Project Dialog.
					Action openDialog = () => {
						// If the context menu opens, this dialog closes. Otherwise the project
						// dialog opens on top of it.
						if (!AllianceProjectContextMenu.Show(statuses)) 
						{ 
							ProjectDialog dialog = this.OpenSubDialog(ProjectDialogPrefab);
							dialog.Setup(statuses); 
						} else {
							Close();
						}
					};

					// Evaluate base demand of predicate and make sure it passed or take action to make it..
					if(statuses.Next != null && statuses.Next.Predicate != null && !statuses.Next.EvaluatePredicate()) {
						// The dialog opens only if the requirement action reports success. On
						// failure the click does nothing.
						statuses.Next.Predicate.Act(new RequirementContext(), (RequirementActionResult reqRes) => {
							if(reqRes.Success) {
								openDialog();
							}
						});
					} else {
						openDialog();
					}
				});
			}
		);
	}

	/// <summary>
	/// Assigned to the back button in inspector.
	/// </summary>
	public virtual void Back()
	{
		Close();
	}

	/// <summary>
	/// Override BaseDialog value to change HUD behavior. This dialog is a fullscreen overlay, so non-blocking.
	/// </summary>
	public override bool IsBlocking { get { return false; } }
}
