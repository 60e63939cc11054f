/*
 * Asks for an email address in a dialog that won't close from the background. The submit button is
 * re-enabled each frame only while the trimmed input matches the pattern. Confirming records the
 * flag in PlayerPrefs, tracks the address, destroys the dialog and then calls the success
 * callback.
 */
using UnityEngine;
using com.torvinex.tools;
using System.Text.RegularExpressions;

public class EmailAccessDialog : BaseDialog {
	private const string PrefKey = "EmailAccessDialogShown";

	[SerializeField]
	private UIInput input;
	[SerializeField]
	private ButtonSymbol submitButton;

	private System.Action successCallback;

	public static EmailAccessDialog Show(System.Action successCallback) {
		EmailAccessDialog dialog = RootUI.AddDialogPrefab<EmailAccessDialog>(ResourceLoader.Instance.Load("UI/dialogs/EmailAccessEntryDialog"));
		dialog.successCallback = successCallback;
		return dialog;
	}

	public void ConfirmClicked () {
		if (IsValid ()) {
			string validatedEmail = input.value.Trim ();
			EnteredBefore = true;
			Analytics.TrackEvent( "email.update", "email1", validatedEmail );
			// Unity defers Destroy to the end of the frame, so the callback below still runs on a
			// live object.
			Destroy (gameObject);
			if (successCallback != null) {
				successCallback ();
			}
		}
	}

	public override void CloseFromBackground() {
		// do not close
	}

	override protected void Update() {
		base.Update();
		if (submitButton) {
			submitButton.Enabled = IsValid ();
		}
	}

	private bool IsValid() {
		string validatedEmail = input.value.Trim ();
		Regex regex = new Regex(@"^([\w\.\-]{2,})@(([\w\-]{2,})\.)+([a-z]{2,5})$", RegexOptions.IgnoreCase);
		Match match = regex.Match(validatedEmail);

		return match.Success;
	}

	public static bool EnteredBefore {
		// Unset prefs read as 0, so EnteredBefore is false until ConfirmClicked succeeds once.
		get { return PlayerPrefs.GetInt (PrefKey, 0) == 1; }
		set { PlayerPrefs.SetInt (PrefKey, value ? 1 : 0); }
	}

}
