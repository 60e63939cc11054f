using System;
using UnityEngine;

/// <summary>
/// The game's UI root. It is made on first use and kept for the whole run. Touch controls can be
/// switched off while scenes change, which blocks taps on the world and on the interface alike.
/// </summary>
public class RootUI : SARootUI
{
	public static new RootUI Instance
	{
		get {
			if (instance == null) {
				AppUtils.GetOrCreateStaticGameObject<RootUI>("RootUI");
			}
			return (RootUI)instance;
		}
	}

	/// <summary>
	/// Whether the root exists, without making it.
	/// </summary>
	public static bool Exists
	{
		get { return instance != null; }
	}

	bool touchControlsEnabled = true;

	public bool TouchControlsEnabled
	{
		get { return touchControlsEnabled; }
		set {
			touchControlsEnabled = value;
			if (Camera != null) {
				Camera.enabled = value;
			}
		}
	}

	/// <summary>
	/// Whether a touch must be left alone by the world: touch controls are off, or the touch is on
	/// the interface (with includeDialogs, any open dialog counts).
	/// </summary>
	public static bool IsTouchBlockedByUI(bool includeDialogs)
	{
		if (!Exists) {
			return false;
		}
		return !Instance.TouchControlsEnabled || IsTouchHittingUI(includeDialogs);
	}

	/// <summary>
	/// Whether a dialog of type T is open or waiting under another one.
	/// </summary>
	public static bool IsDialogQueued<T>() where T : SABaseDialog
	{
		if (!Exists) {
			return false;
		}
		foreach (var d in Instance.Dialogs) {
			if (d is T && !d.IsClosed) {
				return true;
			}
		}
		return false;
	}
}
