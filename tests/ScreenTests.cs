using System;
using System.IO;
using System.Linq;
using com.torvinex.wolf.commands;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The general screens, opened in the running game at its home base and worked through their views
/// as a player would (clicks through UICamera), each test on a fresh engine.
/// </summary>
[Collection("Engine")]
public class ScreenTests : IDisposable
{
	GameServer server;

	public ScreenTests()
	{
		EngineLoop.Reset();
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "screen-tests-" + Guid.NewGuid().ToString("N"));
	}

	public void Dispose()
	{
		if (server != null) {
			server.Dispose();
		}
		EngineLoop.Reset();
	}

	/// <summary>Starts the game (mocked, or online against the server stand-in) and waits for the
	/// home base under its HUD.</summary>
	void StartAtHome(bool online)
	{
		if (online) {
			server = new GameServer();
			server.Start(0);
			AppConfig.Selected().networkConfig.port = server.Port;
			PlayerPrefs.SetInt("OfflineMode", 0);
		} else {
			PlayerPrefs.SetString("OfflineMode", "1");
		}
		Scenes.Start("Main");
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& WorldView.Current.HudUi is CanvasHud && !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
		EngineLoop.RunUntil(() => false, 1f);
	}

	static T Wait<T>(Func<T> find, string what) where T : class
	{
		T found = null;
		Assert.True(EngineLoop.RunUntil(() => (found = find()) != null, 15f), what);
		EngineLoop.RunFrames(3);
		return found;
	}

	static T Current<T>() where T : class
	{
		return RootUI.Exists ? RootUI.Instance.GetCurrentDialog() as T : null;
	}

	static T Shown<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
	}

	/// <summary>Clicks the child of the dialog (or other object) found by its path of names.</summary>
	static void Click(Component owner, string path)
	{
		Transform child = owner.transform.Find(path);
		Assert.True(child != null, "no " + path);
		UICamera.Click(child.gameObject);
	}

	/// <summary>Closes the dialogs the start may have queued (such as naming the player).</summary>
	static void CloseStartDialogs()
	{
		EngineLoop.RunUntil(() => false, 1f);
		RootUI.Instance.CloseAllDialogs();
		EngineLoop.RunUntil(() => false, 1f);
	}

	[Fact]
	public void TheHubMenuOpensFromTheHomeHud()
	{
		StartAtHome(false);
		CloseStartDialogs();

		var hud = (CanvasHud)WorldView.Current.HudUi;
		UICamera.Click(hud.GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Hub").gameObject);

		HubDialog hub = Wait(() => Current<HubDialog>(), "the hub menu did not open");
		Assert.True(hub.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ASentPromoCodeShowsTheServersResult()
	{
		StartAtHome(true);
		CloseStartDialogs();
		int asked = server.Handled().Count;

		PromoCodeEntryDialog entry = OpenPromoCodeEntry();
		entry.transform.Find("Code").GetComponent<UIInput>().value = "SPRING";
		Click(entry, "Submit");

		PromoCodeErrorDialog error = Wait(() => Current<PromoCodeErrorDialog>(), "no promo code result shown");
		Assert.Single(server.Handled().Skip(asked), r => r.redeemPromoCode != null && r.redeemPromoCode.code == "SPRING");
		Assert.Equal(Lang.Tran("promocode-error-invalidcode"), error.transform.Find("Reason").GetComponent<UILabel>().text);
		Assert.True(entry.transform.Find("Submit").gameObject.activeSelf, "the code can be sent again");
	}

	[Fact]
	public void AnEmptyPromoCodeSendsNothing()
	{
		StartAtHome(true);
		CloseStartDialogs();

		PromoCodeEntryDialog entry = OpenPromoCodeEntry();
		int asked = server.Handled().Count;
		entry.transform.Find("Code").GetComponent<UIInput>().value = "   ";
		Click(entry, "Submit");
		EngineLoop.RunUntil(() => false, 3f);

		Assert.DoesNotContain(server.Handled().Skip(asked), r => r.redeemPromoCode != null);
		Assert.Same(entry, Current<PromoCodeEntryDialog>());
		Assert.False(entry.transform.Find("Loading").gameObject.activeSelf);
	}

	[Fact]
	public void ThePlayerIsNamedWithARandomName()
	{
		StartAtHome(false);
		UserProfile profile = Session.Instance.Profile;
		NamePlayerDialog dialog = Current<NamePlayerDialog>() ?? NamePlayerDialog.Show();
		EngineLoop.RunUntil(() => false, 0.5f);

		Click(dialog, "Random");
		string name = dialog.input.value;
		Assert.Matches("^[A-Z][a-z]+ [A-Z][a-z]+$", name);
		Click(dialog, "Confirm");
		EngineLoop.RunUntil(() => false, 1f);

		Assert.Equal(name, profile.Name);
		Assert.Null(Current<NamePlayerDialog>());
	}

	[Fact]
	public void ATooltipShowsItsText()
	{
		StartAtHome(false);
		CloseStartDialogs();

		var hud = (CanvasHud)WorldView.Current.HudUi;
		var anchor = hud.GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Hub").gameObject.AddComponent<CustomTextTooltipAnchor>();
		anchor.Set("Menu", "Opens the menu");
		anchor.ShowTooltip();
		EngineLoop.RunUntil(() => false, 0.5f);

		Tooltip tooltip = Wait(() => Shown<Tooltip>(), "no tooltip shown");
		Assert.Same(tooltip, anchor.DisplayedTooltip);
		Assert.Equal("Menu", tooltip.Title.text);
		Assert.Equal("Opens the menu", tooltip.Desc.text);
		Assert.NotNull(tooltip.GetComponentInParent<TooltipOverlay>());
	}

	/// <summary>Opens the promo code entry from the hub's settings.</summary>
	static PromoCodeEntryDialog OpenPromoCodeEntry()
	{
		Click(OpenHub(), "Buttons/Settings");
		Click(Wait(() => Current<SettingsDialog>(), "the settings did not open"), "Buttons/PromoCode");
		return Wait(() => Current<PromoCodeEntryDialog>(), "the promo code entry did not open");
	}

	/// <summary>Opens the hub menu from the home HUD's button.</summary>
	static HubDialog OpenHub()
	{
		var hud = (CanvasHud)WorldView.Current.HudUi;
		UICamera.Click(hud.GetComponentsInChildren<ButtonSymbol>().First(b => b.name == "Hub").gameObject);
		return Wait(() => Current<HubDialog>(), "the hub menu did not open");
	}

	[Fact]
	public void TheSettingsSwitchMusicAndLeadToContactUs()
	{
		StartAtHome(false);
		CloseStartDialogs();
		Click(OpenHub(), "Buttons/Settings");
		SettingsDialog settings = Wait(() => Current<SettingsDialog>(), "the settings did not open");
		bool music = Sound.MusicEnabled;

		Click(settings, "Buttons/Music");
		Assert.Equal(!music, Sound.MusicEnabled);
		Click(settings, "Buttons/ContactUs");

		ContactUsDialog contact = Wait(() => Current<ContactUsDialog>(), "contact us did not open");
		Assert.Contains(Session.Instance.Profile.Clide, contact.transform.Find("PlayerInfo").GetComponent<UILabel>().text);
		Assert.False(settings != null && settings.gameObject.activeInHierarchy, "the settings stay open");
	}

	[Fact]
	public void AnInfoDialogPagesForwardAndBack()
	{
		StartAtHome(false);
		CloseStartDialogs();
		Click(OpenHub(), "Buttons/HowToPlay");
		InfoDialog first = Wait(() => Current<InfoDialog>(), "the first page did not open");
		EngineLoop.RunUntil(() => false, 0.5f);
		Assert.False(first.PrevButton.activeSelf);

		Click(first, "Next");
		InfoDialog second = Wait(() => Current<InfoDialog>() != first ? Current<InfoDialog>() : null, "no second page");
		EngineLoop.RunUntil(() => false, 0.5f);
		Assert.Equal("Train your troops", second.transform.Find("Frame/Title").GetComponent<UILabel>().text);
		Assert.True(second.PrevButton.activeSelf && second.NextButton.activeSelf);

		Click(second, "Prev");
		InfoDialog back = Wait(() => Current<InfoDialog>() != second ? Current<InfoDialog>() : null, "no way back");
		Assert.Equal("Build your base", back.transform.Find("Frame/Title").GetComponent<UILabel>().text);
		Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<InfoDialog>().Count(d => d.gameObject.activeInHierarchy));
	}

	[Fact]
	public void ChoosingTheCurrentProfileInAConflictResolvesItWithoutRestart()
	{
		// A first device links the Game Center account to its player; a second device signing in
		// with it is offered both players.
		PlayerPrefs.SetInt("SocialStatus_GameCenter", (int)DeviceSettings.SocialStatus.LoginEnabled);
		PlayerPrefs.SetString("SocialId_GameCenter", "gc-player");
		StartAtHome(true);
		Assert.Null(Current<ProfileConflictDialog>());
		EngineLoop.Reset();
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "screen-tests-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.SetInt("SocialStatus_GameCenter", (int)DeviceSettings.SocialStatus.LoginEnabled);
		PlayerPrefs.SetString("SocialId_GameCenter", "gc-player");
		PlayerPrefs.SetInt("OfflineMode", 0);
		Scenes.Start("Main");
		ProfileConflictDialog choice = Wait(() => UnityEngine.Object.FindObjectOfType<ProfileConflictDialog>(), "no conflict choice shown");
		string clide = Session.Instance.Profile.Clide;
		ProfileConflictProfile[] rows = choice.GetComponentsInChildren<ProfileConflictProfile>();
		Assert.Equal(2, rows.Length);

		Click(rows[0], "Choose");
		ProfileConflictConfirmDialog confirm = Wait(() => Current<ProfileConflictConfirmDialog>(), "no confirmation shown");
		Click(confirm.GetComponentInChildren<ProfileConflictProfile>(), "Choose");

		Assert.True(EngineLoop.RunUntil(() => Current<ProfileConflictDialog>() == null && Current<ProfileConflictConfirmDialog>() == null, 15f), "the conflict dialogs stay open");
		Assert.Null(Session.Instance.ProfileConflicts);
		Assert.Equal(com.torvinex.rpc.userservice.LoginBy.DEVICE, DeviceSettings.AuthLoginBy);
		Assert.Equal(clide, Session.Instance.Profile.Clide);
		Assert.True(Session.Instance.Network.IsOnline());
	}
}
