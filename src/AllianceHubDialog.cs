/*
 * Shows one alliance's hub dialog and routes its buttons to other alliance screens and to the map
 * UI that opened it. Show creates the dialog from its prefab and hands it the alliance and map UI.
 * Start runs later, fills the labels, emblem and role buttons, and subscribes to the member list
 * so the count stays current. OnDestroy removes that subscription again. Start closes the dialog
 * at once if no alliance was given.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The throne room of the alliance map: the alliance's name, level, flag and members, a button for
/// each of its roles, and the ways on to its info, settings, leaderboard, projects and war.
/// </summary>
public class AllianceHubDialog : BaseDialog
{
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private UILabel memberCountLabel;
	[SerializeField]
	private UILabel mottoLabel;
	[SerializeField]
	private EmblemSymbol emblem;
	/// <summary>
	/// Serialized buttons in slot order; PopulateRoles uses slot i for the i-th shown role.
	/// </summary>
	[SerializeField]
	private AllianceRoleButton[] roleButtons = new AllianceRoleButton[0];

	/// <summary>
	/// Set by Show right after the prefab is added, before Unity calls Start, so Start can rely on
	/// it.
	/// </summary>
	private Alliance alliance;
	private AllianceMapUI mapUI;

	public static AllianceHubDialog Show(Alliance alliance, AllianceMapUI mapUI)
	{
		AllianceHubDialog dialog = RootUI.AddDialogPrefab<AllianceHubDialog>(ResourceLoader.Instance.Load("UI/dialogs/AllianceHubDialog"));
		if (dialog != null) {
			dialog.alliance = alliance;
			dialog.mapUI = mapUI;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		// Nothing is subscribed on this path, and OnDestroy's null check matches it.
		if (alliance == null) {
			Close();
			return;
		}
		if (Dialog) {
			Dialog.Title = alliance.Name;
		}
		PopulateUtil.Populate(nameLabel, alliance.Name);
		// The placeholder [AllianceLevel] in the text takes alliance.Info.Level; at level 7 the
		// default text reads "Level 7".
		PopulateUtil.Populate(levelLabel, Lang.Tran("alliance-level", new Dictionary<string, string> { { "AllianceLevel", alliance.Info.Level.ToString() } }, "Level [AllianceLevel]"));
		if (mottoLabel != null) {
			// The motto is the alliance's own text, so the label is flagged localisationExempt
			// before it is given that text.
			mottoLabel.localisationExempt = true;
			mottoLabel.text = alliance.Info.Motto;
		}
		if (emblem != null) {
			emblem.Setup(alliance);
		}
		PopulateRoles();
		UpdateMemberCount();
		// Subscribe before asking for a load, so the count is redrawn when the members arrive.
		alliance.Members.Changed += UpdateMemberCount;
		// The first UpdateMemberCount falls back to the summary count until this load completes.
		if (!alliance.Members.Loaded) {
			alliance.Members.Load();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (alliance != null) {
			// Removes the handler so the alliance's member list no longer calls into this
			// destroyed dialog.
			alliance.Members.Changed -= UpdateMemberCount;
		}
	}

	/// <summary>
	/// A button for each role the alliance has seats for, in config order; buttons left over are
	/// hidden.
	/// </summary>
	private void PopulateRoles()
	{
		var roles = new List<AllianceRole>();
		foreach (AllianceRole role in Config.Shared.allianceRoleConfigs) {
			if (AllianceUtils.ShouldShowRole(role, alliance)) {
				roles.Add(role);
			}
		}
		// Slots pair with roles by index: with 5 buttons and 3 shown roles, slots 0–2 get the
		// roles and slots 3 and 4 are hidden; roles beyond the last button get none.
		for (int i = 0; i < roleButtons.Length; i++) {
			AllianceRoleButton button = roleButtons[i];
			if (button == null) {
				continue;
			}
			bool used = i < roles.Count;
			button.gameObject.SetActive(used);
			if (used) {
				button.Populate(alliance, roles[i]);
				// Every role button opens the Members tab, whatever role it shows.
				button.Button.ResetOnClick(b => MembersClicked());
			}
		}
	}

	private void UpdateMemberCount()
	{
		// The Unity object test returns false once the dialog is destroyed, so a late Changed call
		// does nothing.
		if (!this) {
			return;
		}
		// An empty member list means not loaded yet, so the count comes from the alliance summary:
		// with no members loaded, Info.MemberCount 12 and a maximum of 30, the label reads
		// "Alliance Members: 12/30".
		int count = alliance.Members.Count > 0 ? alliance.Members.Count : alliance.Info.MemberCount;
		PopulateUtil.Populate(memberCountLabel, Lang.Tran("alliance-members-count-total", new Dictionary<string, string> {
			{ "count", count.ToString() },
			{ "total", alliance.Members.GetMaxMemberCount().ToString() }
		}, "Alliance Members: [count]/[total]"));
	}

	public void InfoClicked()
	{
		AllianceInfoDialog.Show(alliance, AllianceInfoDialog.AllianceInfoTab.Info);
	}

	public void MembersClicked()
	{
		AllianceInfoDialog.Show(alliance, AllianceInfoDialog.AllianceInfoTab.Members);
	}

	public void SettingsClicked()
	{
		AllianceInfoDialog.Show(alliance, AllianceInfoDialog.AllianceInfoTab.Settings);
	}

	public void LeaderboardClicked()
	{
		AllianceLeaderboardDialog.Show();
	}

	public void FlagClicked()
	{
		if (mapUI != null) {
			mapUI.AllianceEmblemClicked();
		}
	}

	public void ProjectsClicked()
	{
		// The hub closes before the map moves to the project; the map call is skipped when no map
		// UI was given.
		Close();
		if (mapUI != null) {
			mapUI.SelectInProgressProject();
		}
	}

	public void WarClicked()
	{
		// Same order as ProjectsClicked: close first, then the map opens the war view.
		Close();
		if (mapUI != null) {
			mapUI.OpenWar();
		}
	}
}
