using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The perks an alliance holds from its completed projects. Value-modifier perks of one type add
/// up: the member cap is the default role's own limit plus every AllianceMemberCapAdd perk, and a
/// role's seats are its own limit plus the perks of its perkModifierType.
/// </summary>
public class AlliancePerks
{
	readonly List<PerkTemplate> perks = new List<PerkTemplate>();

	public void PopulateFromTO(AllianceTO alliance)
	{
		perks.Clear();
		if (alliance == null || alliance.perkIds == null) {
			return;
		}
		foreach (string id in alliance.perkIds) {
			PerkTemplate perk = Config.Shared.GetPerkById(id);
			if (perk != null) {
				perks.Add(perk);
			}
		}
	}

	/// <summary>
	/// Replaces the perks with those of the given projects, once their completed levels are known.
	/// </summary>
	public void Populate(IEnumerable<AllianceProjectTemplate> completedProjects)
	{
		perks.Clear();
		foreach (AllianceProjectTemplate project in completedProjects) {
			if (project != null && project.perks != null) {
				perks.AddRange(project.perks);
			}
		}
	}

	public IList<PerkTemplate> Perks
	{
		get { return perks.AsReadOnly(); }
	}

	/// <summary>
	/// The sum of the held value-modifier perks of the type; 0 for Unassigned.
	/// </summary>
	public float GetValue(PerkModifierType type)
	{
		float value = 0f;
		if (type == PerkModifierType.Unassigned) {
			return value;
		}
		foreach (PerkTemplate perk in perks) {
			ValueModifierPerk modifier = perk as ValueModifierPerk;
			if (modifier != null && modifier.perkType == type) {
				value += modifier.value;
			}
		}
		return value;
	}

	/// <summary>
	/// Seats of the role: its own limit and the perks that add to it.
	/// </summary>
	public uint GetMaxRoleCount(AllianceRole role)
	{
		if (role == null) {
			return 0u;
		}
		return role.maxLimit + (uint)UnityEngine.Mathf.Max(0, UnityEngine.Mathf.RoundToInt(GetValue(role.perkModifierType)));
	}

	public uint GetMaxMembers()
	{
		AllianceRole defaultRole = AllianceUtils.GetDefaultRole();
		uint baseLimit = defaultRole == null ? 0u : defaultRole.maxLimit;
		return baseLimit + (uint)UnityEngine.Mathf.Max(0, UnityEngine.Mathf.RoundToInt(GetValue(PerkModifierType.AllianceMemberCapAdd)));
	}
}
