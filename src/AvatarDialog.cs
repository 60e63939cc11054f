using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The player's choice of portrait, opened from the HUD's player icon: a button for each avatar the
/// player may take (those of the player's faction and the neutral ones), showing it; choosing one
/// gives the player a flag with that avatar. With avatars off in the config the player edits the
/// flag itself instead, in the flag creator.
/// </summary>
public class AvatarDialog : BaseDialog
{
	public const string VIEW = "UI/dialogs/AvatarDialog";

	[SerializeField] UIGrid grid;

	/// <summary>
	/// One avatar's button: a ButtonSymbol with an EmblemSymbol that shows the avatar.
	/// </summary>
	[SerializeField] GameObject avatarPrefab;

	public static void ShowAvatarOrLegacyFlagCreator()
	{
		if (ConfigUtils.Resolve(Config.Features.avatarsEnabled, false)) {
			Show();
		} else {
			FlagCreatorDialog.Show();
		}
	}

	public static AvatarDialog Show()
	{
		return RootUI.AddDialogPrefab<AvatarDialog>(ResourceLoader.Instance.Load(VIEW));
	}

	protected override void Start()
	{
		base.Start();
		FactionConfig faction = Session.Instance.Profile.Faction.Faction;
		foreach (AvatarTemplate avatar in Config.Shared.avatars) {
			if (!ConfigUtils.IsAvatarAvailable(avatar, faction, true)) {
				continue;
			}
			GameObject cell = NGUITools.AddChild(grid.gameObject, avatarPrefab);
			cell.name = avatar.id;
			EmblemSymbol emblem = cell.GetComponentInChildren<EmblemSymbol>();
			if (emblem != null) {
				emblem.Setup(avatar.image, "avatar-" + avatar.id);
			}
			AvatarTemplate choice = avatar;
			cell.GetComponent<ButtonSymbol>().ResetOnClick(button => Choose(choice));
		}
		grid.Reposition();
	}

	public void Choose(AvatarTemplate avatar)
	{
		comms.SetPersonalFlagCommand.CreateAndEnqueue(new PersonalFlag { avatar_id = avatar.id });
		Close();
	}
}
