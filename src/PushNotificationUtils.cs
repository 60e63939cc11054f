/// <summary>
/// Asks the device for leave to show the server's push notifications; the notifications plugin
/// asks the player once, and later asks are answered from its memory.
/// </summary>
public static class PushNotificationUtils
{
	public static void AskForPushNotification()
	{
		Logger.InfoCh("notification", "Asking for push notification permission");
		PluginListener.Instance.RegisterForPush();
	}
}
