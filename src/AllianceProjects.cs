using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The alliance's projects, one status per project level. The levels of a project share an upgrade
/// path: the levels completed so far are built, and the one after the highest of them is the one
/// members donate to. Loaded from the server with GetAllianceProjectsCommand.
/// </summary>
public class AllianceProjects
{
	/// <summary>
	/// One project as the screens show it: the level built (null before the first) and the level
	/// being donated to (null once the last level is built). A value, so a pair not found, or a
	/// screen's pair before it is set up, is one with neither.
	/// </summary>
	public struct ProjectStatusPair
	{
		public AllianceProjectStatus Current;
		public AllianceProjectStatus Next;
	}

	public readonly List<AllianceProjectStatus> States = new List<AllianceProjectStatus>();

	readonly Alliance alliance;
	readonly HashSet<string> shownCompleted = new HashSet<string>();

	/// <summary>
	/// Raised when statuses come from the server, or a level is completed here.
	/// </summary>
	public event Action ProjectsUpdated;

	public AllianceProjects(Alliance alliance)
	{
		this.alliance = alliance;
	}

	public bool Loaded { get; private set; }

	public void PopulateFromTOs(AllianceProjectStatusTO[] tos)
	{
		if (tos != null) {
			foreach (AllianceProjectStatusTO to in tos) {
				if (to != null && !string.IsNullOrEmpty(to.projectTemplateId)) {
					FindOrCreateStateByTemplateId(to.projectTemplateId).PopulateFromTO(to);
				}
			}
		}
		Loaded = true;
		OnProjectsUpdated();
	}

	/// <summary>
	/// Marks the projects loaded as they are: with mocked comms there is no server to ask.
	/// </summary>
	public void SetLoaded()
	{
		Loaded = true;
		OnProjectsUpdated();
	}

	void OnProjectsUpdated()
	{
		alliance.Perks.Populate(GetProjectStatusPairs().Where(p => p.Current != null).Select(p => p.Current.Template));
		if (ProjectsUpdated != null) {
			ProjectsUpdated();
		}
	}

	public AllianceProjectStatus FindOrCreateStateByTemplateId(string templateId)
	{
		AllianceProjectStatus status = States.Find(s => s.TemplateId == templateId);
		if (status == null) {
			status = new AllianceProjectStatus(templateId);
			status.Completed += OnProjectsUpdated;
			status.Completed += () => ShowCompleted(status);
			States.Add(status);
		}
		return status;
	}

	/// <summary>
	/// A level of the player's alliance completed once its projects are known (by a donation, or
	/// as a later load brings it) is shown to the player, once; those complete at the first load are
	/// not.
	/// </summary>
	void ShowCompleted(AllianceProjectStatus status)
	{
		if (Loaded && alliance == Session.Instance.MyAlliance && shownCompleted.Add(status.TemplateId)) {
			AllianceProjectCompleteDialog.Show(new AllianceProjectStatusTO {
				projectTemplateId = status.TemplateId, totalDonated = status.TotalDonated, completed = true,
				donations = status.Donations == null ? new AllianceProjectDonationTO[0] : status.Donations.ToArray(),
			});
		}
	}

	/// <summary>
	/// A pair for each project in the config, in config order.
	/// </summary>
	public List<ProjectStatusPair> GetProjectStatusPairs()
	{
		var pairs = new List<ProjectStatusPair>();
		var paths = new List<string>();
		foreach (AllianceProjectTemplate template in Config.Shared.allianceProjects) {
			if (template == null || paths.Contains(template.upgradePath_id)) {
				continue;
			}
			paths.Add(template.upgradePath_id);
			pairs.Add(GetPair(template.upgradePath_id));
		}
		return pairs;
	}

	ProjectStatusPair GetPair(string upgradePathId)
	{
		var levels = Config.Shared.allianceProjects.Where(t => t != null && t.upgradePath_id == upgradePathId).OrderBy(t => t.level).ToList();
		var pair = new ProjectStatusPair();
		foreach (AllianceProjectTemplate level in levels) {
			AllianceProjectStatus status = FindOrCreateStateByTemplateId(level.id);
			if (status.Complete) {
				pair.Current = status;
				pair.Next = null;
			} else if (pair.Next == null) {
				pair.Next = status;
			}
		}
		return pair;
	}

	/// <summary>
	/// The status shown for the project: the level built, or the first level while none is.
	/// </summary>
	public AllianceProjectStatus FindOrCreateCurrentStatusByUpgradePath(string upgradePathId)
	{
		ProjectStatusPair pair = GetPair(upgradePathId);
		return pair.Current ?? pair.Next;
	}

	/// <summary>
	/// The level of the template's project that members donate to; null once the last is built.
	/// </summary>
	public AllianceProjectStatus GetInProgressProjectStatus(AllianceProjectTemplate template)
	{
		return template == null ? null : GetPair(template.upgradePath_id).Next;
	}

	/// <summary>
	/// Whether the player can donate to the template's project now: a level is being donated to,
	/// and the player's cooldown since the last donation is over.
	/// </summary>
	public bool IsReadyForDonation(AllianceProjectTemplate template)
	{
		AllianceProjectStatus next = GetInProgressProjectStatus(template);
		if (next == null || next.Template == null || next.Template.resourceRequired == null) {
			return false;
		}
		if (next.Donations == null) {
			return true;
		}
		string clide = Session.Instance.Profile.Clide;
		AllianceProjectDonationTO mine = next.Donations.Find(d => d.clide == clide);
		if (mine == null) {
			return true;
		}
		DateTime enabledAt = DateUtils.UnixTimeStampToDateTime(mine.cooldownTimestamp).AddSeconds(next.Template.cooldownSeconds);
		return ServerTime.Instance.GetCurrentTime() >= enabledAt;
	}
}
