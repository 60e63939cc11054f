using com.torvinex.wolf.commands;

/// <summary>
/// A plain notice from the server, shown as a toast on the HUD outside battle; a tap on the toast
/// opens the notice's url, when it has one.
/// </summary>
public class DefaultNotification : NotificationBase
{
	/// <summary>
	/// Language key of the title.
	/// </summary>
	public string title;

	/// <summary>
	/// Language key of the second line.
	/// </summary>
	public string subtitle;

	public string url;

	public override void PopulateFromTo(NotificationTO notificationTo)
	{
		base.PopulateFromTo(notificationTo);
		DefaultNotificationTO to = notificationTo.defaultNotification;
		if (to != null) {
			title = to.title;
			subtitle = to.subtitle;
			url = to.url;
		}
	}

	protected override void OnAddedNonHistoric(NotificationPeriod period)
	{
		base.OnAddedNonHistoric(period);
		Session.Instance.Queues.QueueNonBattle(ShowToast);
	}

	void ShowToast()
	{
		CanvasHud hud = WorldView.Current ? WorldView.Current.HudUi as CanvasHud : null;
		if (hud == null) {
			return;
		}
		Toast toast = hud.SpawnNotification();
		if (toast) {
			toast.SetNotification(this);
		}
	}
}
