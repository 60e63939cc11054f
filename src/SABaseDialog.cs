using System;
using UnityEngine;

/// <summary>
/// A dialog on the UI root. SARootUI keeps the open dialogs in a stack; the top one is the one the
/// player sees and works with. Closing a dialog takes it off the stack, tells the Closed
/// listeners and destroys it.
/// </summary>
public class SABaseDialog : MonoBehaviour
{
	/// <summary>
	/// Raised once, when the dialog closes, before it is destroyed.
	/// </summary>
	public event Action<SABaseDialog> Closed;

	public bool IsClosed { get; private set; }

	/// <summary>
	/// A blocking dialog holds back the queued callbacks and prompts that wait for a clear screen.
	/// Panels that sit beside the game, like the team screen, are not blocking.
	/// </summary>
	public virtual bool IsBlocking { get { return true; } }

	protected virtual void Start()
	{
		TransitionDialogIn();
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Fades the dialog in over SARootUI.DialogFadeIn seconds.
	/// </summary>
	protected virtual void TransitionDialogIn()
	{
		var panel = GetComponent<UIPanel>();
		if (panel != null && SARootUI.HasInstance() && SARootUI.Instance.DialogFadeIn > 0f) {
			panel.alpha = 0f;
			TweenAlpha.Begin(gameObject, SARootUI.Instance.DialogFadeIn, 1f);
		}
	}

	/// <summary>
	/// Called on the dialog that is on top again after the one above it closed.
	/// </summary>
	public virtual void MovedDialogToTop()
	{
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A tap on the dimmed background behind the dialog.
	/// </summary>
	public virtual void CloseFromBackground()
	{
		Close();
	}

	/// <summary>
	/// The back key (Escape) while this dialog is on top.
	/// </summary>
	public virtual void CloseFromEscKey()
	{
		Close();
	}

	public virtual void Close()
	{
		if (IsClosed) {
			return;
		}
		IsClosed = true;

		if (SARootUI.HasInstance()) {
			SARootUI.Instance.RemoveDialog(this);
		}

		if (Closed != null) {
			Closed(this);
		}

		Destroy(gameObject);
	}

	protected virtual void OnDestroy()
	{
		// A dialog destroyed without Close (for instance with its parent) still leaves the stack.
		if (!IsClosed) {
			IsClosed = true;
			if (SARootUI.HasInstance()) {
				SARootUI.Instance.RemoveDialog(this);
			}
			if (Closed != null) {
				Closed(this);
			}
		}
	}
}
