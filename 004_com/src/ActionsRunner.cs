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
}
