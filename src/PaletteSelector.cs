using System;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Grid of selectable flag parts with one selected id and an optional prohibited id, which triggers
/// a swap request instead of a selection.
/// </summary>
public class PaletteSelector : MonoBehaviour
{
	public string ProhibitedId;
	[SerializeField] ButtonSymbol leftButton;
	[SerializeField] ButtonSymbol rightButton;
	[SerializeField] SAPooledUITable grid;
	[SerializeField] FlagPaletteItem prefab;
	FlagColour colour1;
	FlagColour colour2;

	public string SelectedId { get; private set; }

	public event Action Changed;

	public event Action SwapRequest;

	/// <summary>
	/// Populate the palette with a list of emblem layers.
	/// </summary>
	/// <param name="contents">Contents.</param>
	public void Setup(List<EmblemLayer> contents)
	{
		this.grid.Populate(this.prefab, contents, delegate(FlagPaletteItem ui, EmblemLayer content)
		{
			ui.Setup(content);
			this.SetupChild(ui, content.id);
		});
	}

	/// <summary>
	/// Populate the palette with a list of pattern layers.
	/// </summary>
	/// <param name="contents">Contents.</param>
	public void Setup(List<PatternLayer> contents)
	{
		this.grid.Populate(this.prefab, contents, delegate(FlagPaletteItem ui, PatternLayer content)
		{
			ui.Setup(content);
			this.SetupChild(ui, content.id);
		});
	}

	/// <summary>
	/// Populate the palette with a list of colour layers.
	/// </summary>
	/// <param name="contents">Contents.</param>
	public void Setup(List<FlagColour> contents)
	{
		this.grid.Populate(this.prefab, contents, delegate(FlagPaletteItem ui, FlagColour content)
		{
			ui.Setup(content);
			this.SetupChild(ui, content.id);
		});
	}

	private void SetupChild(FlagPaletteItem ui, string content)
	{
		// Pooled cells are reused, so every populated cell is given the current colours and
		// selection state.
		ui.SetImageColours(this.colour1, this.colour2);
		BooleanSwitcher.SetSwitch(ui.gameObject, content == this.SelectedId);
		ui.Button.ResetOnClick(delegate(ButtonSymbol sym)
		{
			// The click closure captures this cell's id; ProhibitedId is read at click time, so
			// later changes apply.
			if (content != ProhibitedId)
			{
				SetSelectedId(content);
			}
			else if (this.SwapRequest != null)
			{
				this.SwapRequest();
			}
		});
	}

	/// <summary>
	/// Sets the selected id.
	/// </summary>
	/// <param name="selectedId">Selected identifier.</param>
	public void SetSelectedId(string selectedId)
	{
		this.SelectedId = selectedId;
		// Only visible cells are updated here; cells populated later get their state in
		// SetupChild.
		foreach (var cell in this.grid.VisibleCells)
		{
			FlagPaletteItem paletteItem = cell.GetComponent<FlagPaletteItem>();
			BooleanSwitcher.SetSwitch(cell, paletteItem != null && selectedId == paletteItem.id);
		}
		if (this.Changed != null)
		{
			this.Changed();
		}
	}

	/// <summary>
	/// Sets the image colours.
	/// </summary>
	/// <param name="colour1">Colour1.</param>
	/// <param name="colour2">Colour2.</param>
	public void SetImageColours(FlagColour colour1, FlagColour colour2)
	{
		// Colours are stored as well, so cells populated after this call are tinted too.
		foreach (var cell in this.grid.VisibleCells)
		{
			FlagPaletteItem paletteItem = cell.GetComponent<FlagPaletteItem>();
			if (paletteItem != null)
			{
				paletteItem.SetImageColours(colour1, colour2);
			}
		}
		this.colour1 = colour1;
		this.colour2 = colour2;
	}

	/// <summary>
	/// Gets the selected emblem.
	/// </summary>
	/// <value>The selected emblem.</value>
	public EmblemLayer SelectedEmblem
	{
		get {
			return Config.Shared.GetEmblemById(this.SelectedId);
		}
	}

	/// <summary>
	/// Gets the selected pattern.
	/// </summary>
	/// <value>The selected pattern.</value>
	public PatternLayer SelectedPattern
	{
		get {
			return Config.Shared.GetPatternById(this.SelectedId);
		}
	}

	/// <summary>
	/// Gets the selected colour.
	/// </summary>
	/// <value>The selected colour.</value>
	public FlagColour SelectedColour
	{
		get {
			return Config.Shared.GetFlagColourById(this.SelectedId);
		}
	}

	public void OnLeft()
	{
	}

	public void OnRight()
	{
	}
}
