using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// How far one level of an alliance project has come: the resource donated towards it and who
/// donated what. A level is complete once the server says so, or once the donations reach what it
/// requires. Donations is null until the donors have been fetched.
/// </summary>
public class AllianceProjectStatus
{
	public List<AllianceProjectDonationTO> Donations;

	AllianceProjectTemplate template;
	int totalDonated;
	bool completed;

	/// <summary>
	/// Raised when the donations or the total change.
	/// </summary>
	public event Action Updated;

	/// <summary>
	/// Raised once, when the level becomes complete.
	/// </summary>
	public event Action Completed;

	public AllianceProjectStatus(string projectTemplateId)
	{
		TemplateId = projectTemplateId;
	}

	public string TemplateId { get; private set; }

	public AllianceProjectTemplate Template
	{
		get {
			if (template == null || template.id != TemplateId) {
				template = Config.Shared.GetAllianceProjectById(TemplateId);
			}
			return template;
		}
	}

	public int TotalDonated
	{
		get { return totalDonated; }
	}

	int Required
	{
		get {
			var resource = Template == null ? null : Template.resourceRequired;
			return resource == null ? 0 : resource.amount;
		}
	}

	public bool Complete
	{
		get { return completed || (Required > 0 && totalDonated >= Required); }
	}

	/// <summary>
	/// From 0 to 1: the share of the required resource donated.
	/// </summary>
	public float Progress
	{
		get {
			if (Complete) {
				return 1f;
			}
			return Required <= 0 ? 0f : Math.Min(1f, (float)totalDonated / Required);
		}
	}

	/// <summary>
	/// What the alliance must have before it can donate to this level: the level's requirement as
	/// a predicate; null when it has none.
	/// </summary>
	public BasePredicate Predicate
	{
		get {
			var requirement = Template == null ? null : Template.requirement;
			if (requirement != predicateRequirement) {
				predicateRequirement = requirement;
				predicate = BasePredicate.Create(requirement);
			}
			return predicate;
		}
	}

	RequirementTemplate predicateRequirement;
	BasePredicate predicate;

	/// <summary>
	/// Whether the level's requirement is met for the player now; a level without one is open.
	/// </summary>
	public bool EvaluatePredicate()
	{
		return Predicate == null || Predicate.Evaluate(Session.Instance.RequirementContext);
	}

	/// <summary>
	/// A level that requires no resource is completed by a donation of nothing, once its
	/// requirement is met; the player makes that donation here. Returns whether it was made.
	/// </summary>
	public bool TryAutoComplete()
	{
		if (Complete || Template == null || Required > 0 || !EvaluatePredicate()) {
			return false;
		}
		AllianceProjectDonationTO mine = AddMyDonation(0);
		comms.ContributeToAllianceProjectCommand.Request(Template, 0, mine.lastDonationTimestamp, null, null);
		return true;
	}

	public void PopulateFromTO(AllianceProjectStatusTO to)
	{
		bool wasComplete = Complete;
		TemplateId = to.projectTemplateId;
		totalDonated = to.totalDonated;
		completed = to.completed;
		// A status sent without its donors keeps the donors known so far.
		if (to.donations != null && to.donations.Length > 0) {
			Donations = new List<AllianceProjectDonationTO>(to.donations);
		} else if (Donations == null && totalDonated == 0) {
			Donations = new List<AllianceProjectDonationTO>();
		}
		RaiseChanged(wasComplete);
	}

	/// <summary>
	/// The donations, the largest first.
	/// </summary>
	public List<AllianceProjectDonationTO> GetSortedDonations()
	{
		var sorted = Donations == null ? new List<AllianceProjectDonationTO>() : new List<AllianceProjectDonationTO>(Donations);
		sorted.Sort((a, b) => b.donated.CompareTo(a.donated));
		return sorted;
	}

	/// <summary>
	/// Records the player's donation here before the server confirms it, and starts the player's
	/// cooldown now. Returns the player's donation, with its new total.
	/// </summary>
	public AllianceProjectDonationTO AddMyDonation(int amount)
	{
		bool wasComplete = Complete;
		string clide = Session.Instance.Profile.Clide;
		if (Donations == null) {
			Donations = new List<AllianceProjectDonationTO>();
		}
		AllianceProjectDonationTO mine = Donations.Find(d => d.clide == clide);
		if (mine == null) {
			mine = new AllianceProjectDonationTO { clide = clide };
			Donations.Add(mine);
		}
		long now = ServerTime.Instance.GetCurrentTimeLong();
		mine.donated += amount;
		mine.lastDonationTimestamp = now;
		mine.cooldownTimestamp = now;
		totalDonated += amount;
		// A level that requires nothing is completed by the donation of nothing.
		if (Required <= 0) {
			completed = true;
		}
		RaiseChanged(wasComplete);
		return mine;
	}

	/// <summary>
	/// The player paid to skip the cooldown: it is over as of now.
	/// </summary>
	public void SkipMyCooldown(int cooldownSecondsSkipped)
	{
		if (Donations == null) {
			return;
		}
		AllianceProjectDonationTO mine = Donations.Find(d => d.clide == Session.Instance.Profile.Clide);
		if (mine != null) {
			mine.cooldownTimestamp -= cooldownSecondsSkipped * 1000L;
			RaiseChanged(Complete);
		}
	}

	void RaiseChanged(bool wasComplete)
	{
		if (Updated != null) {
			Updated();
		}
		if (!wasComplete && Complete && Completed != null) {
			Completed();
		}
	}
}
