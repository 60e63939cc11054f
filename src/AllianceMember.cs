using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// One member of an alliance, with the role held. The player's own membership is one of these too
/// (PlayerProfile.AllianceMembership). What a role may do to other members follows its config: a
/// role may kick, or move to another role, only members whose role is among its changeRoles, and
/// may only give those roles.
/// </summary>
public class AllianceMember
{
	const long MsPerDay = 24L * 60L * 60L * 1000L;

	public string Clide;
	public string Name = string.Empty;
	public AllianceRole Role;
	public bool IsFemale;
	public int Honor;
	public PersonalFlag Flag;
	public DateTime LastActivity;

	readonly List<AllianceMemberStatTO> stats = new List<AllianceMemberStatTO>();

	/// <summary>
	/// Raised by OnChanged, after the member's role or details changed.
	/// </summary>
	public event Action<AllianceMember> Changed;

	public AllianceMember(AllianceMembers members, string clide)
	{
		Members = members;
		Clide = clide;
	}

	public AllianceMembers Members { get; private set; }

	public Alliance Alliance
	{
		get { return Members == null ? null : Members.Alliance; }
	}

	public void PopulateFromTO(AllianceMemberTO to)
	{
		Clide = to.clide;
		Name = to.name;
		Role = string.IsNullOrEmpty(to.role) ? AllianceUtils.GetDefaultRole() : Config.Shared.GetAllianceRoleConfigById(to.role);
		IsFemale = to.female;
		Honor = to.honor;
		Flag = to.flag;
		LastActivity = DateUtils.UnixTimeStampToDateTime(to.lastActivity);
		stats.Clear();
		if (to.stats != null) {
			stats.AddRange(to.stats);
		}
	}

	public void OnChanged()
	{
		if (Changed != null) {
			Changed(this);
		}
		if (Members != null) {
			Members.OnChanged();
		}
	}

	/// <summary>
	/// The member's name after the role's title, e.g. "Lord Arthur".
	/// </summary>
	public string GetTitledName()
	{
		if (Role == null) {
			return Name;
		}
		return Lang.Tran("alliance-titled-name", new Dictionary<string, string> {
			{ "role", AllianceUtils.GetLocalisedRoleSingular(Role, IsFemale) },
			{ "name", Name }
		}, "[role] [name]");
	}

	/// <summary>
	/// The statistic summed over the last given number of days, today included.
	/// </summary>
	public long GetStatSum(string id, int days)
	{
		int today = (int)(ServerTime.Instance.GetCurrentTimeLong() / MsPerDay);
		long sum = 0;
		foreach (AllianceMemberStatTO stat in stats) {
			if (stat.id == id && stat.day > today - days && stat.day <= today) {
				sum += stat.value;
			}
		}
		return sum;
	}

	/// <summary>
	/// Whether this member's role may kick members of the role, or move them to or from it.
	/// </summary>
	public bool CanKickOrChangeRole(AllianceRole role)
	{
		if (Role == null || role == null || Role.changeRoles == null) {
			return false;
		}
		return Array.Exists(Role.changeRoles, r => r != null && r.id == role.id);
	}

	/// <summary>
	/// Whether this member may kick the other one or change the other's role; nobody may do so to
	/// themselves.
	/// </summary>
	public bool CanKickOrChangeRole(AllianceMember member)
	{
		return member != null && member != this && member.Clide != Clide && CanKickOrChangeRole(member.Role);
	}

	/// <summary>
	/// The roles this member may give the other one: none if the other's role is out of reach.
	/// </summary>
	public List<AllianceRole> GetChangableRolesToMember(AllianceMember member)
	{
		var roles = new List<AllianceRole>();
		if (!CanKickOrChangeRole(member)) {
			return roles;
		}
		foreach (AllianceRole role in Role.changeRoles) {
			if (role != null) {
				roles.Add(role);
			}
		}
		return roles;
	}
}
