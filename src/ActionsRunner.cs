using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Runs config actions as sequences. Each action type has a handler; the handler does the action
/// and says whether the sequence may go straight on, or is held until something calls Next (a
/// wait ends by itself, a prompt when the player answers it). Action types without a handler here
/// are logged and passed over, so a sequence never sticks on them.
/// </summary>
public class ActionsRunner
{
	/// <summary>
	/// Does the action; returns false when the sequence must wait for a later Next.
	/// </summary>
	public delegate bool ActionHandler(BaseAction action, ActionSequence sequence);

	readonly Dictionary<Type, ActionHandler> handlers = new Dictionary<Type, ActionHandler>();
	readonly List<ActionSequence> running = new List<ActionSequence>();

	public ActionsRunner()
	{
		SetHandler(typeof(WaitAction), RunWait);
		SetHandler(typeof(SetSwitchAction), RunSetSwitch);
		SetHandler(typeof(CloseDialogAction), RunCloseDialog);
		SetHandler(typeof(PromptAction), RunPrompt);
		SetHandler(typeof(HighlightWorldAction), RunHighlightWorld);
		SetHandler(typeof(HighlightBuildingAction), RunHighlightBuilding);
		SetHandler(typeof(HighlightUiAction), RunHighlightUi);
		SetHandler(typeof(ShowNewsFeedStoryAction), RunShowNewsFeedStory);
		SetHandler(typeof(AskForPushPermissionAction), RunAskForPushPermission);
	}

	/// <summary>
	/// The sequences started and not yet ended.
	/// </summary>
	public IList<ActionSequence> Running
	{
		get { return running.AsReadOnly(); }
	}

	/// <summary>
	/// Gives an action type its handler, replacing the one it had.
	/// </summary>
	public void SetHandler(Type actionType, ActionHandler handler)
	{
		handlers[actionType] = handler;
	}

	/// <summary>
	/// Starts the actions as a sequence and returns it; null when there is nothing to run.
	/// </summary>
	public ActionSequence Run(params BaseAction[] actions)
	{
		if (actions == null || actions.Length == 0) {
			return null;
		}
		var sequence = new ActionSequence(actions);
		if (sequence.Count == 0) {
			return null;
		}
		running.Add(sequence);
		sequence.Advanced += HandleAdvanced;
		sequence.Next();
		return sequence;
	}

	void HandleAdvanced(ActionSequence sequence)
	{
		// Each action that completes at once moves the sequence on; the loop (rather than
		// recursion through Next) keeps long sequences from nesting.
		while (!sequence.Ended) {
			var action = sequence.Current;
			if (!Perform(action, sequence)) {
				return;
			}
			if (sequence.Current != action) {
				// The handler moved the sequence itself; the nested Advanced has carried on.
				return;
			}
			sequence.Advanced -= HandleAdvanced;
			sequence.Next();
			sequence.Advanced += HandleAdvanced;
		}
		sequence.Advanced -= HandleAdvanced;
		running.Remove(sequence);
	}

	bool Perform(BaseAction action, ActionSequence sequence)
	{
		ActionHandler handler;
		for (var type = action.GetType(); type != null; type = type.BaseType) {
			if (handlers.TryGetValue(type, out handler)) {
				Logger.InfoCh("actions", "Run action ", action.GetType().Name);
				return handler(action, sequence);
			}
		}
		Logger.WarnCh("actions", "No handler for action ", action.GetType().Name, ", passed over");
		return true;
	}

	static bool RunWait(BaseAction action, ActionSequence sequence)
	{
		var wait = (WaitAction)action;
		if (wait.seconds <= 0f || !Session.Exists) {
			return true;
		}
		Session.Instance.StartCoroutine(WaitThenNext(wait.seconds, sequence, action));
		return false;
	}

	static IEnumerator WaitThenNext(float seconds, ActionSequence sequence, BaseAction action)
	{
		yield return new WaitForSeconds(seconds);
		if (sequence.Current == action) {
			sequence.Next();
		}
	}

	static bool RunSetSwitch(BaseAction action, ActionSequence sequence)
	{
		var setSwitch = (SetSwitchAction)action;
		if (Session.HasProfile) {
			Session.Instance.Profile.Info.SetSwitch(setSwitch.key_id, setSwitch.value, true);
		}
		return true;
	}

	static bool RunCloseDialog(BaseAction action, ActionSequence sequence)
	{
		var close = (CloseDialogAction)action;
		if (!RootUI.Exists) {
			return true;
		}
		if (close.allDialogs) {
			RootUI.Instance.CloseAllDialogs();
		} else {
			var top = RootUI.Instance.GetCurrentDialog();
			if (top != null && (string.IsNullOrEmpty(close.dialog) || top.GetType().Name == close.dialog)) {
				top.Close();
			}
		}
		return true;
	}

	/// <summary>
	/// Shows the prompt: the prompt up now takes the new text when it uses the same prefab,
	/// otherwise it closes and a new one opens. The prompt moves the sequence on (at once, or when
	/// it is tapped); a prompt without a prefab is passed over.
	/// </summary>
	static bool RunPrompt(BaseAction action, ActionSequence sequence)
	{
		var prompt = (PromptAction)action;
		if (!Session.Exists || prompt.prefab == null) {
			return true;
		}
		var current = Session.Instance.Prompts.GetCurrent() as ActionPromptOverlay;
		if (current != null) {
			if (current.TryRepopulate(sequence)) {
				return false;
			}
			if (!current.keepCharacter) {
				current.Close();
			}
		}
		var overlay = ActionPromptOverlay.Create(sequence);
		if (overlay == null) {
			return true;
		}
		Session.Instance.Prompts.Show(overlay);
		return false;
	}

	/// <summary>
	/// Marks a place of the world, given in tiles, until the context is next evaluated.
	/// </summary>
	static bool RunHighlightWorld(BaseAction action, ActionSequence sequence)
	{
		var highlight = (HighlightWorldAction)action;
		if (WorldView.Current) {
			ActionHighlightOverlay.CreateForWorld(new Vector3(highlight.x, 0f, highlight.y)).HideOnContextInvalidation = true;
		}
		return true;
	}

	/// <summary>
	/// Marks the first building of the primary world that the selector picks, until the context is
	/// next evaluated.
	/// </summary>
	static bool RunHighlightBuilding(BaseAction action, ActionSequence sequence)
	{
		var highlight = (HighlightBuildingAction)action;
		if (TileWorld.Primary == null || highlight.selector == null || !WorldView.Current) {
			return true;
		}
		foreach (EntityBuilding building in TileWorld.Primary.Entities.IterateBuildings()) {
			if (Selects(highlight.selector, building)) {
				ActionHighlightOverlay.CreateForWorld(building.Entity, Vector3.zero).HideOnContextInvalidation = true;
				break;
			}
		}
		return true;
	}

	static bool Selects(BuildingSelector selector, EntityBuilding building)
	{
		BuildingTemplate template = building.TemplateAsBuilding;
		if (template == null) {
			return false;
		}
		if (!string.IsNullOrEmpty(selector.upgradePath_id) && template.buildingUpgradePath_id != selector.upgradePath_id) {
			return false;
		}
		int level = building.EffectiveLevel;
		if (selector.levelRange != null && (level < selector.levelRange.min || level > selector.levelRange.max)) {
			return false;
		}
		if (selector.underConstruction != BooleanOrDontCare.DontCare && building.BeingBuilt != (selector.underConstruction == BooleanOrDontCare.True)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Marks the piece of interface registered under the key (HighlightsManager), with its own
	/// pointer offset, until the context is next evaluated.
	/// </summary>
	static bool RunHighlightUi(BaseAction action, ActionSequence sequence)
	{
		var highlight = (HighlightUiAction)action;
		GameObject target = HighlightsManager.GetObjectForKey(highlight.key);
		if (target != null) {
			var ui = target.GetComponent<ActionHighlightUi>();
			ActionHighlightOverlay.CreateForUi(target, ui != null ? ui.HighlightOffset : Vector3.zero).HideOnContextInvalidation = true;
		}
		return true;
	}

	/// <summary>
	/// Shows the news story as a popup; the sequence goes on when the popup is closed. A story the
	/// news config lacks is passed over.
	/// </summary>
	static bool RunShowNewsFeedStory(BaseAction action, ActionSequence sequence)
	{
		var show = (ShowNewsFeedStoryAction)action;
		var story = Config.NewsConfig == null ? null : Config.NewsConfig.GetStoryById(show.storyId);
		if (story == null || !Session.Exists) {
			return true;
		}
		Session.Instance.StartCoroutine(ShowStoryThenNext(story, sequence, action));
		return false;
	}

	static IEnumerator ShowStoryThenNext(com.torvinex.wolf.newsconfig.NewsFeedStory story, ActionSequence sequence, BaseAction action)
	{
		yield return Session.Instance.StartCoroutine(NewsFeed.ShowAlertTask(story, null));
		if (sequence.Current == action) {
			sequence.Next();
		}
	}

	static bool RunAskForPushPermission(BaseAction action, ActionSequence sequence)
	{
		PushNotificationUtils.AskForPushNotification();
		return true;
	}
}
