using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// A config requirement checked against the player's profile: castle level, player level, a
/// switch, the faction, the tutorial group, a stat, a time window, an owned chest, the player's
/// alliance (its member count, its league level, a project level it has built), or the game's
/// context. A kind this client has no check for is logged and counts as not met.
/// </summary>
public class RequirementTemplatePredicate : BasePredicate
{
	public readonly RequirementTemplate Template;

	public RequirementTemplatePredicate(RequirementTemplate template)
	{
		Template = template;
	}

	public override bool Evaluate(RequirementContext context)
	{
		UserProfile profile = context == null ? null : context.Profile;

		var dateTime = Template as DateTimeRequirement;
		if (dateTime != null) {
			ulong now = (ulong)Math.Max(0L, ServerTime.Instance.GetCurrentTimeLong());
			return (dateTime.startTime == 0 || now >= dateTime.startTime) && (dateTime.endTime == 0 || now < dateTime.endTime);
		}

		var inContext = Template as ContextRequirement;
		if (inContext != null) {
			// The game's context is of the kind the requirement names (at home, in a battle, ...).
			return inContext.context != null && context != null && context.ClientContext != null && context.ClientContext.GetType() == inContext.context.GetType();
		}

		if (profile == null) {
			return false;
		}

		var castle = Template as CastleLevelRequirement;
		if (castle != null) {
			return profile.CastleLevel >= castle.minCastleLevel;
		}
		var level = Template as PlayerLevelRequirement;
		if (level != null) {
			return profile.Info.GetLevel() >= level.minPlayerLevel;
		}
		var playerSwitch = Template as SwitchRequirement;
		if (playerSwitch != null) {
			return profile.Info.HasSwitch(playerSwitch.switchId_id) == playerSwitch.value;
		}
		var faction = Template as FactionRequirement;
		if (faction != null) {
			return profile.Faction.Faction != null && profile.Faction.Faction.id == faction.faction_id;
		}
		var tutorial = Template as TutorialGroupRequirement;
		if (tutorial != null) {
			return profile.Info.TutorialGroup == tutorial.tutorialGroup;
		}
		var stat = Template as StatRequirement;
		if (stat != null) {
			return profile.Stats.GetStat(stat.stat_id) >= stat.value;
		}
		var chest = Template as ChestRequirement;
		if (chest != null) {
			return chest.clientChest != null && profile.Inventory.FindOwnedChest(chest.clientChest) != null;
		}

		var members = Template as AllianceMembersRequirement;
		if (members != null) {
			return profile.Alliance != null && InRange(members.membersRange, profile.Alliance.Info.MemberCount);
		}
		var allianceLeague = Template as AllianceLeagueLevelRequirement;
		if (allianceLeague != null) {
			return profile.Alliance != null && InRange(allianceLeague.levelRange, profile.Alliance.Info.LeagueLevel);
		}
		var project = Template as AllianceProjectRequirement;
		if (project != null) {
			// Levels are built in order, so a later level built on the project's path counts too.
			AllianceProjectStatus built = profile.Alliance == null || project.project == null ? null
				: profile.Alliance.Projects.FindOrCreateCurrentStatusByUpgradePath(project.project.upgradePath_id);
			return built != null && built.Complete && built.Template.level >= project.project.level;
		}

		Logger.WarnCh("requirements", "No check for requirement ", Template.GetType().Name, " ", Template.id);
		return false;
	}

	/// <summary>
	/// Whether the value lies in the inclusive range; no range, or an unset one, takes any value.
	/// </summary>
	static bool InRange(IntRange range, int value)
	{
		return !ConfigUtils.HasRange(range) || (value >= range.min && value <= range.max);
	}

	/// <summary>
	/// The level, count or stat value the requirement asks the player or the alliance to reach.
	/// </summary>
	public override int GetGoalProgress()
	{
		var castle = Template as CastleLevelRequirement;
		if (castle != null) {
			return castle.minCastleLevel;
		}
		var level = Template as PlayerLevelRequirement;
		if (level != null) {
			return level.minPlayerLevel;
		}
		var stat = Template as StatRequirement;
		if (stat != null) {
			return (int)stat.value;
		}
		var members = Template as AllianceMembersRequirement;
		if (members != null && members.membersRange != null) {
			return members.membersRange.min;
		}
		var allianceLeague = Template as AllianceLeagueLevelRequirement;
		if (allianceLeague != null && allianceLeague.levelRange != null) {
			return allianceLeague.levelRange.min;
		}
		var playerLeague = Template as PlayerLeagueLevelRequirement;
		if (playerLeague != null && playerLeague.levelRange != null) {
			return playerLeague.levelRange.min;
		}
		return 0;
	}

	public override string GetShortMessage(RequirementContext context)
	{
		var castle = Template as CastleLevelRequirement;
		if (castle != null) {
			return Lang.Tran("requirement-castle-level", "level", castle.minCastleLevel.ToString(), "Requires castle level [level]");
		}
		var level = Template as PlayerLevelRequirement;
		if (level != null) {
			return Lang.Tran("requirement-player-level", "level", level.minPlayerLevel.ToString(), "Requires player level [level]");
		}
		var chest = Template as ChestRequirement;
		if (chest != null && chest.clientChest != null) {
			return Lang.Tran("requirement-chest", "chest", Lang.Tran(chest.clientChest.name), "Requires [chest]");
		}
		var members = Template as AllianceMembersRequirement;
		if (members != null && members.membersRange != null) {
			return Lang.Tran("requirement-alliance-members", "count", members.membersRange.min.ToString(), "Requires [count] kingdom members");
		}
		var project = Template as AllianceProjectRequirement;
		if (project != null && project.project != null) {
			return Lang.Tran("requirement-alliance-project", new Dictionary<string, string> {
				{ "project", Lang.Tran(project.project.name) }, { "level", project.project.level.ToString() }
			}, "Requires [project] level [level]");
		}
		return Lang.Tran("requirement-" + Template.GetType().Name, "Requirement not met");
	}
}
