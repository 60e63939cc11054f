using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

/// <summary>
/// Keeps track of the prompts that action sequences have put up, newest last. A prompt is taken
/// off when it is hidden, closed or destroyed; prompts that a re-evaluation of the tutorial's
/// context ends are closed when the context is invalidated.
/// </summary>
public class PromptsManager : ISessionManaged
{
	readonly List<IActionPrompt> prompts = new List<IActionPrompt>();
	DateTime lastInvalidatedAt;

	public void Show(IActionPrompt prompt)
	{
		if (prompt != null && !prompts.Contains(prompt)) {
			prompts.Add(prompt);
		}
	}

	public void Hide(IActionPrompt prompt)
	{
		prompts.Remove(prompt);
	}

	/// <summary>
	/// The newest prompt still up, or null.
	/// </summary>
	public IActionPrompt GetCurrent()
	{
		RemoveGone();
		return prompts.Count == 0 ? null : prompts[prompts.Count - 1];
	}

	public bool HasOpenPrompt()
	{
		return GetCurrent() != null;
	}

	/// <summary>
	/// Plays a dialogue script as an action sequence and calls onDone when it has ended. Returns
	/// false, and does not call onDone, when there is no dialogue to play.
	/// </summary>
	public bool RunDialogDirect(DialogScript script, Action onDone)
	{
		if (script == null || string.IsNullOrEmpty(script.dialogue) || !Session.Exists) {
			return false;
		}
		var sequence = Session.Instance.Actions.Run(new DialogueAction { dialogueScript = script });
		if (sequence == null) {
			return false;
		}
		if (sequence.Ended) {
			if (onDone != null) onDone();
		} else {
			Action<ActionSequence> handler = null;
			handler = s => {
				if (s.Ended) {
					s.Advanced -= handler;
					if (onDone != null) onDone();
				}
			};
			sequence.Advanced += handler;
		}
		return true;
	}

	/// <summary>
	/// Closes the prompts that the context's re-evaluation ends, once it has been invalidated since
	/// the last frame.
	/// </summary>
	public void Update()
	{
		if (Session.Exists) {
			DateTime invalidatedAt = Session.Instance.Context.lastInvalidatedAt;
			if (invalidatedAt != lastInvalidatedAt) {
				lastInvalidatedAt = invalidatedAt;
				foreach (IActionPrompt prompt in prompts.ToArray()) {
					if (prompt.IsValid() && !prompt.IsClosed() && prompt.GetsClosedByContextInvalidation()) {
						// Its sequence ends with it; the evaluation to come runs the tutorial's item again.
						var overlay = prompt as ActionPromptOverlay;
						Session.Instance.Actions.Running.Where(s => overlay != null && s.Current == overlay.PromptAction).ToList().ForEach(s => s.Stop());
						prompt.Close();
					}
				}
			}
		}
		RemoveGone();
	}

	public void Dispose()
	{
		prompts.Clear();
	}

	/// <summary>
	/// Prompts that are Unity objects count as gone once destroyed; closed prompts are gone too.
	/// </summary>
	void RemoveGone()
	{
		prompts.RemoveAll(p => p == null || (p is UnityEngine.Object && (UnityEngine.Object)p == null) || !p.IsValid() || p.IsClosed());
	}
}
