using System.Collections.Generic;

/// <summary>
/// A fault that stops the game: it is logged when thrown (see ErrorIncidents), the app restarts,
/// and Main then shows it to the player with a button that restarts the app once more. The
/// friendly text is for the player; the log text only goes to the log.
/// </summary>
public class ErrorIncident
{
	public int ErrorCode { get; private set; }

	/// <summary>
	/// What the player is told; null gives a general "something went wrong".
	/// </summary>
	public string LocalString { get; private set; }

	/// <summary>
	/// What the log gets, beside the friendly text.
	/// </summary>
	public string LogMessage { get; private set; }

	/// <summary>
	/// The text of the button under the message; null gives "Retry".
	/// </summary>
	public string FriendlyButtonText;

	/// <summary>
	/// False for incidents that only tell the player something; they are logged as warnings.
	/// </summary>
	public bool LogAsError = true;

	/// <summary>
	/// Set when the fault points at a damaged install rather than at the server or the network;
	/// the player is then also told to reinstall.
	/// </summary>
	public bool ReleatedToAppIntegrity;

	public ErrorIncident(int errorCode, string localString, string logMessage = null)
	{
		ErrorCode = errorCode;
		LocalString = localString;
		LogMessage = logMessage;
	}

	public string GetLogString()
	{
		var log = "E" + ErrorCode;
		if (!string.IsNullOrEmpty(LogMessage)) {
			log += " " + LogMessage;
		}
		if (!string.IsNullOrEmpty(LocalString)) {
			log += " (shown: " + LocalString.Replace("\n", " ") + ")";
		}
		if (ReleatedToAppIntegrity) {
			log += " [app integrity]";
		}
		return log;
	}

	/// <summary>
	/// The player's message, with the error code so support can tell incidents apart.
	/// </summary>
	public string GetFriendlyMessage()
	{
		var message = LocalString ?? Lang.Tran("error-generic", "Something went wrong...\nPlease contact support if you continue to have this issue.");
		if (ReleatedToAppIntegrity) {
			message += "\n" + Lang.Tran("error-reinstall", "If this keeps happening, please reinstall the game.");
		}
		return message + "\n" + Lang.Tran("error-code", "Code", ErrorCode.ToString(), "(Error [Code])");
	}

	/// <summary>
	/// Shows the message; its button restarts the app.
	/// </summary>
	public BasicDialog Show()
	{
		var data = new BasicDialog.DialogData("title-headline-2") {
			Title = Lang.Tran("error-title", "Error"),
			Headline = Lang.Tran("error-headline", "Sorry!"),
			Body = GetFriendlyMessage(),
			Buttons = new Dictionary<string, System.Action> {
				// The button only closes the dialog; closing it, however, restarts.
				{ FriendlyButtonText ?? Lang.Tran("button-retry", "Retry"), null },
			},
		};
		var dialog = BasicDialog.Show(data);
		if (dialog != null) {
			dialog.Closed += d => App.Instance.Restart();
		}
		return dialog;
	}
}
