using UnityEngine;

/// <summary>
/// The player's settings, opened from the hub: music and sound effects on or off, chat bubbles on
/// or off, a new name while name changes are left, promo codes, the notification categories, and
/// the way to contact us. It shows the player's id and the app's version, which support asks for.
/// </summary>
public class SettingsDialog : BaseDialog
{
	[SerializeField] ButtonSymbol musicButton;
	[SerializeField] ButtonSymbol sfxButton;
	[SerializeField] ButtonSymbol chatBubbleButton;
	[SerializeField] ButtonSymbol renameButton;
	[SerializeField] ButtonSymbol promoCodeButton;
	[SerializeField] UILabel playerIdLabel;
	[SerializeField] UILabel versionLabel;

	public static SettingsDialog Show()
	{
		return RootUI.AddDialogPrefab<SettingsDialog>(ResourceLoader.Instance.Load("UI/dialogs/SettingsDialog"));
	}

	protected override void Start()
	{
		base.Start();
		// Renaming needs a name change left and the dialog for it; promo codes need their dialog.
		GameObjectUtils.SetActiveIfExists(renameButton, Config.UIConfig.changeNameDialog != null
			&& Session.HasProfile && Session.Instance.Profile.profileExtraTo.nameChangesAvailable > 0);
		GameObjectUtils.SetActiveIfExists(promoCodeButton, Config.UIConfig.redeemPromoCodeDialog != null);
		if (Session.HasProfile) {
			PopulateUtil.Populate(playerIdLabel, Lang.Tran("settings-player-id", "Id", Session.Instance.Profile.Clide, "Player ID: [Id]"));
		}
		PopulateUtil.Populate(versionLabel, Lang.Tran("settings-version", "Version", Application.version, "Version [Version]"));
		Refresh();
	}

	public void MusicClicked()
	{
		Sound.MusicEnabled = !Sound.MusicEnabled;
		Refresh();
	}

	public void SfxClicked()
	{
		Sound.SetAndBroadcastSfxSetting(!Sound.SfxEnabled);
		Refresh();
	}

	public void ChatBubbleClicked()
	{
		DeviceSettings.ChatNotificationBubble = !DeviceSettings.ChatNotificationBubble;
		Refresh();
	}

	public void RenameClicked()
	{
		Close();
		NamePlayerDialog.ShowRename();
	}

	public void PromoCodeClicked()
	{
		Close();
		RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(Config.UIConfig.redeemPromoCodeDialog));
	}

	public void NotificationsClicked()
	{
		Close();
		NotificationsDialog.Show();
	}

	public void ContactUsClicked()
	{
		Close();
		ContactUsDialog.Show();
	}

	void Refresh()
	{
		SetOnOff(musicButton, "settings-music", "Music", Sound.MusicEnabled);
		SetOnOff(sfxButton, "settings-sfx", "Sound Effects", Sound.SfxEnabled);
		SetOnOff(chatBubbleButton, "settings-chat-bubbles", "Chat Bubbles", DeviceSettings.ChatNotificationBubble);
	}

	static void SetOnOff(ButtonSymbol button, string key, string defaultName, bool on)
	{
		if (button != null) {
			string state = on ? Lang.Tran("settings-on", "On") : Lang.Tran("settings-off", "Off");
			button.SetText(Lang.Tran(key, defaultName) + ": " + state);
			button.SetState(on ? ButtonSymbol.ButtonState.Selected : ButtonSymbol.ButtonState.Normal);
		}
	}
}
