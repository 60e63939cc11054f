using System;
using com.torvinex.wolf.config;

/// <summary>
/// Where the player stands on one quest. A quest stays hidden until the player has its show
/// switch, is active until its requirement is met, is then completed (its reward can be claimed),
/// and is claimed once CompleteQuestCommand has recorded it.
/// </summary>
public class QuestStatus
{
	public readonly QuestTemplate Template;
	public readonly QuestStates State;

	readonly UserProfile profile;

	public QuestStatus(QuestTemplate template, UserProfile profile, bool claimed)
	{
		Template = template;
		this.profile = profile;
		if (claimed) {
			State = QuestStates.Claimed;
		} else if (template.showSwitch != null && !profile.Info.HasSwitch(template.showSwitch_id)) {
			State = QuestStates.Hidden;
		} else if (template.requirement == null || Requirements.Eval(template.requirement, new RequirementContext(profile))) {
			State = QuestStates.Completed;
		} else {
			State = QuestStates.Active;
		}
	}

	/// <summary>
	/// The quest is done and its reward not yet claimed.
	/// </summary>
	public bool CanComplete()
	{
		return State == QuestStates.Completed;
	}

	/// <summary>
	/// How far the player is, from 0 to 100. A quest on a stat counts the stat towards its target
	/// (below 100 until the requirement is met); any other requirement is all or nothing.
	/// </summary>
	public int GetPercentageProgress()
	{
		if (State == QuestStates.Completed || State == QuestStates.Claimed) {
			return 100;
		}
		var stat = Template.requirement as StatRequirement;
		if (State == QuestStates.Active && stat != null && stat.value > 0) {
			return (int)Math.Min(99L, Math.Max(0L, profile.Stats.GetStat(stat.stat_id) * 100L / stat.value));
		}
		return 0;
	}
}
