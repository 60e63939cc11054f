using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

/// <summary>
/// Picks the tutorial and guidance actions for the player's current situation. Each action group
/// offers items in order of preference; the first item whose requirements pass is the group's
/// choice. Groups whose id starts with a number ("0-...") belong to that tutorial group and count
/// only for players in it. A chosen item is run on each evaluation: the invalidation before it
/// has closed the prompts of its last run (PromptsManager).
/// </summary>
public class ActionGroupDecider
{
	/// <summary>
	/// Tells whether a requirement passes for the context: the requirements code checks it. With
	/// none set, an item with requirements is not chosen.
	/// </summary>
	public static Func<RequirementTemplate, RequirementContext, bool> RequirementEvaluator = (requirement, context) => Requirements.Eval(requirement, context);

	readonly ActionGroup[] groups;
	List<BaseAction> lastActions;

	public ActionGroupDecider(ActionGroup[] groups)
	{
		this.groups = groups ?? new ActionGroup[0];
	}

	/// <summary>
	/// The actions of the items chosen by the last Decide, or null when none was chosen.
	/// </summary>
	public IEnumerable<BaseAction> LastActions
	{
		get { return lastActions; }
	}

	public void ClearLastActions()
	{
		lastActions = null;
	}

	/// <summary>
	/// Chooses an item in each group that applies; onRun is called for each chosen item. Returns
	/// whether any item was chosen.
	/// </summary>
	public bool Decide(uint tutorialGroup, RequirementContext context, Action<ActionItem, ActionGroup> onRun)
	{
		var chosen = new List<KeyValuePair<ActionItem, ActionGroup>>();
		foreach (var group in groups) {
			if (group == null || !AppliesTo(group, tutorialGroup)) {
				continue;
			}
			foreach (var item in group.actionItems) {
				if (item != null && Passes(item, context)) {
					chosen.Add(new KeyValuePair<ActionItem, ActionGroup>(item, group));
					break;
				}
			}
		}

		if (chosen.Count == 0) {
			return false;
		}

		lastActions = new List<BaseAction>();
		foreach (var pair in chosen) {
			lastActions.AddRange(pair.Key.actions.Where(a => a != null));
			if (onRun != null) {
				onRun(pair.Key, pair.Value);
			}
		}
		return true;
	}

	static bool AppliesTo(ActionGroup group, uint tutorialGroup)
	{
		var id = group.id ?? string.Empty;
		int dash = id.IndexOf('-');
		uint groupNumber;
		if (dash > 0 && uint.TryParse(id.Substring(0, dash), out groupNumber)) {
			return groupNumber == tutorialGroup;
		}
		return true;
	}

	static bool Passes(ActionItem item, RequirementContext context)
	{
		var requirements = new List<RequirementTemplate>();
		if (item.requirement != null) {
			requirements.Add(item.requirement);
		}
		if (item.requirementList != null) {
			requirements.AddRange(item.requirementList.Where(r => r != null));
		}

		bool passed = true;
		foreach (var requirement in requirements) {
			if (RequirementEvaluator == null || !RequirementEvaluator(requirement, context)) {
				passed = false;
				break;
			}
		}
		return item.negateRequirement ? !passed : passed;
	}
}
