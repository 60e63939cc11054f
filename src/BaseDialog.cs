using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A game dialog. While it is open its context (a DialogTypeContext naming the dialog) is on the
/// session's context stack, so tutorial actions can react to it; it tracks an "app.view" event
/// when it opens, and it closes the sub-dialogs it opened when it closes.
/// </summary>
public class BaseDialog : SABaseDialog
{
	/// <summary>
	/// The window frame, when the dialog's view has one.
	/// </summary>
	public DialogFrame Dialog
	{
		get {
			if (dialogFrame == null) {
				dialogFrame = GetComponentInChildren<DialogFrame>();
			}
			return dialogFrame;
		}
	}

	DialogFrame dialogFrame;

	/// <summary>
	/// The context pushed while the dialog is open; a dialog may set its content and call
	/// ApplyContext again to tell the tutorial which part of it is showing.
	/// </summary>
	protected DialogTypeContext DialogContext { get; private set; }

	readonly List<BaseDialog> subDialogs = new List<BaseDialog>();
	ClientContext pushedContext;

	protected override void Start()
	{
		// Made before the dialog transitions in, since a dialog may set its content then.
		DialogContext = new DialogTypeContext(Config.Root) {
			dialogClass = GetDialogContextClassName(),
		};
		base.Start();
		ApplyContext();

		if (TrackEventsAutomatically) {
			TrackEvent("app.view");
		}
	}

	/// <summary>
	/// Whether the dialog plays its sound events; a dialog that brings its own sound says no.
	/// </summary>
	public virtual bool PlaySounds
	{
		get { return true; }
	}

	/// <summary>
	/// Posts one of the dialog's sound events, unless it plays no sounds.
	/// </summary>
	public void PlaySoundEvent(string eventName)
	{
		if (PlaySounds) {
			Sound.PostEvent(eventName);
		}
	}

	protected virtual string GetDialogContextClassName()
	{
		return GetType().Name;
	}

	/// <summary>
	/// Puts DialogContext on top of the session's context stack; it comes off when the dialog
	/// closes.
	/// </summary>
	protected virtual void ApplyContext()
	{
		if (!Session.Exists || DialogContext == null) {
			return;
		}
		pushedContext = DialogContext;
		Session.Instance.Context.PushContext(DialogContext);
	}

	/// <summary>
	/// False for dialogs that track their views themselves.
	/// </summary>
	protected virtual bool TrackEventsAutomatically
	{
		get { return true; }
	}

	/// <summary>
	/// The page name the analytics events of this dialog carry.
	/// </summary>
	protected virtual string GetTrackingAppFunnelPage()
	{
		return GetDialogContextClassName();
	}

	protected virtual void AddTrackingParameters(Dictionary<string, string> parameters)
	{
	}

	protected void TrackEvent(string eventName)
	{
		TrackEvent(eventName, null);
	}

	protected void TrackEvent(string eventName, Dictionary<string, string> parameters)
	{
		parameters = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
		parameters[Analytics.Params.APP_FUNNEL_PAGE] = GetTrackingAppFunnelPage();
		AddTrackingParameters(parameters);
		Analytics.TrackEvent(eventName, parameters);
	}

	/// <summary>
	/// Tracks that the dialog was closed, for dialogs that track their events themselves.
	/// </summary>
	protected void TrackCloseEvent()
	{
		TrackEvent(Analytics.Events.APP_DIALOG_CLOSE);
	}

	/// <summary>
	/// Opens a dialog that belongs to this one: it closes when this one closes.
	/// </summary>
	public T OpenSubDialog<T>(GameObject prefab) where T : BaseDialog
	{
		return AddSubDialog(RootUI.AddDialogPrefab<T>(prefab));
	}

	public T OpenSubDialog<T>(T prefab) where T : BaseDialog
	{
		return AddSubDialog(RootUI.AddDialogPrefab<T>(prefab));
	}

	T AddSubDialog<T>(T dialog) where T : BaseDialog
	{
		if (dialog != null) {
			subDialogs.Add(dialog);
			dialog.Closed += d => subDialogs.Remove((BaseDialog)d);
		}
		return dialog;
	}

	public override void Close()
	{
		if (IsClosed) {
			return;
		}
		foreach (var sub in subDialogs.ToArray()) {
			sub.Close();
		}
		RemoveContext();
		base.Close();
	}

	protected override void OnDestroy()
	{
		RemoveContext();
		base.OnDestroy();
	}

	void RemoveContext()
	{
		if (pushedContext != null && Session.Exists) {
			Session.Instance.Context.RemoveContext(pushedContext);
		}
		pushedContext = null;
	}
}
