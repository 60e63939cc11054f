/*
 * Lets the player build a flag from two colour palettes and an image palette, then sends the
 * result as a set-flag command. Show and ShowAlliance load the prefab and call Setup with the
 * current flag. Setup fills any missing ids at random from the shared config, fills the palettes
 * and subscribes FlagUpdated to their changes. FlagUpdated keeps each colour palette barred from
 * the other's choice, recolours the image choices and redraws the preview, and OnConfirm reads the
 * selections through GetData.
 */
using comms;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.tabs;
using System.Linq;
using UnityEngine;

public class FlagCreatorDialog : BaseDialog
{
	[SerializeField] PaletteSelector Colour1Palette;
	[SerializeField] PaletteSelector Colour2Palette;
	[SerializeField] PaletteSelector ImagePalette;
	[SerializeField] EmblemSymbol EmblemSymbol;
	FlagMode Mode;

	public enum FlagMode
	{
		AllianceFlag = 0,
		PersonalFlag = 1,
	}

	public static FlagCreatorDialog Show()
	{
		var flagCreator = RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(Config.Shared.uiConfig.flagSelectorUI)).GetComponent<FlagCreatorDialog>();
		flagCreator.Setup(Session.Instance.Profile.Info.Flag);
		return flagCreator;
	}

	public static FlagCreatorDialog ShowAlliance()
	{
		var flagCreator = RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(Config.Shared.uiConfig.flagSelectorUI)).GetComponent<FlagCreatorDialog>();
		var alliance = Session.Instance.MyAlliance;
		AllianceFlag flag = null;
		if (alliance != null)
		{
			flag = alliance.Info.Flag;
		}
		// With no alliance the flag stays null, so Setup picks all three ids at random.
		flagCreator.Setup(flag);
		return flagCreator;
	}

	public void Setup(PersonalFlag flag)
	{
	}

	public void Setup(AllianceFlag flag)
	{
		Setup (FlagMode.AllianceFlag, flag == null ? null : flag.background_id, flag == null ? null : flag.foreground_id, flag == null ? null : flag.emblem_id);
	}

	private void Setup(FlagMode mode, string colour1, string colour2, string imageId)
	{
		if (colour1 == null)
		{
			var flagColours = Config.Shared.flagColours.ToList();
			int index = Random.Range(0, flagColours.Count);
			FlagColour data = flagColours[index];
			colour1 = data.id;
		}

		int count;
		// Draws again until the second colour differs from the first. The 100-try cap keeps the
		// loop finite when the config holds a single colour, and in that case both colours may
		// match.
		for(count = 0; (colour2 == null || colour2.Equals(colour1)) && count < 100; count++)
		{
			var flagColours = Config.Shared.flagColours.ToList();
			int index = Random.Range(0, flagColours.Count);
			FlagColour data = flagColours[index];
			colour2 = data.id;
		}

		if (imageId == null)
		{
			var flagImages = Config.Shared.emblems.ToList();
			int index = Random.Range(0, flagImages.Count);
			EmblemLayer data = flagImages[index];
			imageId = data.id;
		}

		var colours = Config.Shared.flagColours.ToList();

		this.Mode = mode;
		if (Colour1Palette)
		{
			// Selections are set before the palettes are filled, so SetupChild can mark the
			// selected cell while building it. They are also set before Changed is subscribed, so
			// FlagUpdated never runs against palettes that are only half set up.
			Colour1Palette.SetSelectedId(colour1);
			Colour1Palette.ProhibitedId = colour2;
			Colour1Palette.Setup(colours);
			Colour1Palette.Changed += this.FlagUpdated;
			Colour1Palette.SwapRequest += this.HandleSwapRequest;
		}
		if (Colour2Palette)
		{
			Colour2Palette.SetSelectedId(colour2);
			Colour2Palette.ProhibitedId = colour1;
			Colour2Palette.Setup(colours);
			Colour2Palette.Changed += this.FlagUpdated;
			Colour2Palette.SwapRequest += this.HandleSwapRequest;
		}
		if (ImagePalette)
		{
			// Colours are given before Setup because each image cell takes the palette's stored
			// colours when it is built.
			ImagePalette.SetImageColours(Colour1Palette.SelectedColour, Colour2Palette.SelectedColour);
			ImagePalette.SetSelectedId(imageId);
			switch (mode)
			{
				case FlagMode.AllianceFlag:
				{
					var emblemList = Config.Shared.emblems.ToList();
					ImagePalette.Setup(emblemList);
					break;
				}
				case FlagMode.PersonalFlag:
				{
					var pattenList = Config.Shared.patterns.ToList();
					ImagePalette.Setup(pattenList);
					break;
				}
			}

			ImagePalette.Changed += this.FlagUpdated;
		}
		// One explicit update draws the preview, since no Changed handler was subscribed while the
		// selections were being set.
		this.FlagUpdated();
	}

	/// <summary>
	/// Runs when a player picks the colour the other palette already holds; the two selections
	/// trade places.
	/// </summary>
	private void HandleSwapRequest()
	{
		string tmp = Colour1Palette.SelectedId;
		Colour1Palette.SetSelectedId(Colour2Palette.SelectedId);
		Colour2Palette.SetSelectedId(tmp);
		this.FlagUpdated();
	}

	public void FlagUpdated()
	{
		if (Colour1Palette && Colour2Palette)
		{
			// Each palette forbids the other's current colour, so clicking that colour asks for a
			// swap instead of making both colours equal.
			Colour1Palette.ProhibitedId = Colour2Palette.SelectedId;
			Colour2Palette.ProhibitedId = Colour1Palette.SelectedId;
		}
		ImagePalette.SetImageColours(Colour1Palette.SelectedColour, Colour2Palette.SelectedColour);
		switch (this.Mode)
		{
			case FlagMode.AllianceFlag:
			{
				var flag = new AllianceFlag();
				this.GetData(flag);
				EmblemSymbol.Setup(flag);
				break;
			}
			case FlagMode.PersonalFlag:
			{
				var flag = new PersonalFlag();
				this.GetData(flag);
				EmblemSymbol.Setup(flag);
				break;
			}
		}
	}

	public void GetData(PersonalFlag flag)
	{
	}

	public void GetData(AllianceFlag flag)
	{
		flag.background_id = Colour1Palette.SelectedId;
		flag.foreground_id = Colour2Palette.SelectedId;
		flag.emblem_id = ImagePalette.SelectedId;
	}

	public void OnConfirm()
	{
		switch (this.Mode)
		{
			case FlagMode.AllianceFlag:
			{
				// Without permission nothing is sent, but the dialog still closes below.
				if (Session.Instance.Profile.CanChangeAllianceFlag())
				{
					var flag = new AllianceFlag();
					this.GetData(flag);
					SetAllianceFlagCommand.CreateAndEnqueue(flag);
				}
				break;
			}
			case FlagMode.PersonalFlag:
			{
				var flag = new PersonalFlag();
				this.GetData(flag);
				SetPersonalFlagCommand.CreateAndEnqueue(flag);
				break;
			}
		}
		Close();
	}

	public override void Close ()
	{
		base.Close ();
		// Runs after the base close so assets that were used only by this dialog can be freed.
		Resources.UnloadUnusedAssets();
	}
}
