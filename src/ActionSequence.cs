using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// A list of actions done one after another. Current is the action being done; an action that
/// takes time (a prompt the player has to answer, a wait) holds the sequence until whoever handles
/// it calls Next. Ended is true once the last action is done.
/// </summary>
public class ActionSequence
{
	readonly List<BaseAction> actions;
	int index = -1;

	/// <summary>
	/// Raised when the sequence moves on; the new Current, null at the end.
	/// </summary>
	public event Action<ActionSequence> Advanced;

	public ActionSequence(IEnumerable<BaseAction> actions)
	{
		this.actions = new List<BaseAction>();
		if (actions != null) {
			foreach (var action in actions) {
				if (action != null) {
					this.actions.Add(action);
				} else {
					Logger.WarnCh("actions", "Null action in sequence");
				}
			}
		}
	}

	public BaseAction Current
	{
		get { return index >= 0 && index < actions.Count ? actions[index] : null; }
	}

	public bool Ended
	{
		get { return index >= actions.Count; }
	}

	public int Count
	{
		get { return actions.Count; }
	}

	/// <summary>
	/// Moves to the next action; past the last one the sequence has ended.
	/// </summary>
	public void Next()
	{
		if (Ended) {
			return;
		}
		index++;
		if (Advanced != null) {
			Advanced(this);
		}
	}

	/// <summary>
	/// Ends the sequence without doing the actions left.
	/// </summary>
	public void Stop()
	{
		if (Ended) {
			return;
		}
		index = actions.Count;
		if (Advanced != null) {
			Advanced(this);
		}
	}

	public override string ToString()
	{
		return "ActionSequence(" + (Ended ? "ended" : (index + 1) + "/" + actions.Count + " " + Current) + ")";
	}
}
