using System.Collections.Generic;

/// <summary>
/// What the player is told when the server cannot be reached.
/// </summary>
public static class OfflineUtils
{
	/// <summary>
	/// The game cannot go on without the server: the player can only try again, which restarts.
	/// </summary>
	public static BasicDialog ShowOfflineDialog()
	{
		var dialog = BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
			Title = Lang.Tran("offline-title", "Connection lost"),
			Headline = Lang.Tran("offline-headline", "You are offline"),
			Body = Lang.Tran("offline-desc", "Please check your connection and try again."),
			Buttons = new Dictionary<string, System.Action> { { Lang.Tran("button-retry", "Retry"), null } },
		});
		if (dialog != null) {
			dialog.Closed += d => App.Instance.Restart();
		}
		return dialog;
	}

	/// <summary>
	/// A donation to an alliance project did not reach the server.
	/// </summary>
	public static BasicDialog ShowDonationOfflineFail()
	{
		return BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
			Title = Lang.Tran("offline-title", "Connection lost"),
			Headline = Lang.Tran("donation-offline-headline", "Donation failed"),
			Body = Lang.Tran("donation-offline-desc", "Your donation could not be sent; please try again when you are online."),
		});
	}
}
