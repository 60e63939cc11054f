using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Lets the player pick one of a building's variants: a cell for each variant of its template,
/// the building's own variant selected at first. Confirming a different variant gives it to the
/// building; the dialog then closes.
/// </summary>
public class VariantSelectionDialog : BaseDialog
{
	public const string VIEW = "UI/dialogs/VariantSelectionDialog";

	[SerializeField] private VariantInfo cellPrefab;
	[SerializeField] private UIGrid grid;

	private EntityBuilding building;
	private readonly List<VariantInfo> cells = new List<VariantInfo>();
	private EntityVariantTemplate selected;

	public static VariantSelectionDialog Show(EntityBuilding building)
	{
		VariantSelectionDialog dialog = RootUI.AddDialogPrefab<VariantSelectionDialog>(ResourceLoader.Instance.Load(VIEW));
		if (dialog != null)
		{
			dialog.Populate(building);
		}
		return dialog;
	}

	private void Populate(EntityBuilding building)
	{
		this.building = building;
		selected = building.Entity.Variant;
		if (cellPrefab == null || grid == null)
		{
			return;
		}
		foreach (EntityVariantTemplate variant in building.TemplateAsBuilding.variants)
		{
			if (variant == null)
			{
				continue;
			}
			VariantInfo cell = NGUITools.AddChild(grid.gameObject, cellPrefab.gameObject).GetComponent<VariantInfo>();
			cell.Setup(variant);
			cell.SetSelected(variant == selected);
			cell.Clicked += HandleCellClicked;
			cells.Add(cell);
		}
		grid.Reposition();
	}

	private void HandleCellClicked(VariantInfo cell)
	{
		selected = cell.Variant;
		foreach (VariantInfo other in cells)
		{
			other.SetSelected(other == cell);
		}
	}

	public void ConfirmClicked()
	{
		if (selected != null && building != null && !building.Entity.IsRemoved && selected != building.Entity.Variant)
		{
			comms.SetBuildingVariantCommand.CreateAndEnqueue(building, selected.name);
		}
		Close();
	}
}
