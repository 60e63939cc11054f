using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The home HUD's side of the world editor: it follows the primary world's editor and tells the
/// HUD when edit mode changes, and while selectable it turns taps on the world into selections (a
/// tap on a building selects it; a tap on empty ground deselects, or moves the selected building
/// there in edit mode). While a bought building is placed, a tap moves it and PlacementUI (its
/// confirm and cancel) shows. The edit mode HUD's buttons end edit mode and confirm a placement.
/// </summary>
public class WorldEditorUI : MonoBehaviour
{
	private WorldEditor editor;

	/// <summary>
	/// False while something else (the chat) takes the taps.
	/// </summary>
	public bool Selectable = true;

	public GameObject PlacementUI;

	public event Action EditModeChanged;

	public bool EditMode
	{
		get { WorldEditor e = GetWorldEditor(); return e != null && e.EditMode; }
	}

	public WorldEditor GetWorldEditor()
	{
		return TileWorld.Primary != null ? TileWorld.Primary.Editor : null;
	}

	private void Awake()
	{
		Follow(GetWorldEditor());
	}

	private void Follow(WorldEditor newEditor)
	{
		if (editor != null)
		{
			editor.EditModeChanged -= HandleEditModeChanged;
		}
		editor = newEditor;
		if (editor != null)
		{
			editor.EditModeChanged += HandleEditModeChanged;
		}
	}

	private void HandleEditModeChanged(bool editMode)
	{
		if (EditModeChanged != null)
		{
			EditModeChanged();
		}
	}

	private void Update()
	{
		WorldEditor current = GetWorldEditor();
		if (current != editor)
		{
			Follow(current);
		}
		GameObjectUtils.SetActiveIfExists(PlacementUI, editor != null && editor.PlacingTemplate != null);
		if (editor == null || !Selectable || !Input.GetMouseButtonUp(0) || !WorldView.Current || !WorldView.Current.Camera)
		{
			return;
		}
		if (UICamera.hoveredObject != null || RootUI.IsTouchBlockedByUI(true))
		{
			return;
		}
		Vector3 ground = WorldView.Current.GetGroundPointFromScreen(Input.mousePosition);
		TileContainer tile = editor.World.Tiles.Get(ground.x, ground.y);
		TileEntity building = tile != null ? tile.GetBuilding() : null;
		if (editor.PlacingTemplate != null)
		{
			Vector3 center = OnTiles(ground, editor.PlacingTemplate);
			editor.MovePlacement(new TilePosition(Mathf.FloorToInt(center.x), Mathf.FloorToInt(center.y)));
		}
		else if (building != null)
		{
			editor.Select(building);
		}
		else if (editor.EditMode && editor.Selections.Count == 1 && editor.Selections[0].TemplateAsBuilding != null)
		{
			editor.MoveSelection(OnTiles(ground, editor.Selections[0].TemplateAsBuilding));
		}
		else
		{
			editor.Deselect();
		}
	}

	/// <summary>
	/// The centre of the building's footprint put on whole tiles at a ground point: an odd width
	/// centres on a tile, an even one on a tile corner.
	/// </summary>
	private static Vector3 OnTiles(Vector3 ground, BuildingTemplate template)
	{
		int w = Mathf.Max(1, template.width);
		int h = Mathf.Max(1, template.height);
		float x = w % 2 == 1 ? Mathf.FloorToInt(ground.x) + 0.5f : Mathf.RoundToInt(ground.x);
		float y = h % 2 == 1 ? Mathf.FloorToInt(ground.y) + 0.5f : Mathf.RoundToInt(ground.y);
		return new Vector3(x, y, 0f);
	}

	/// <summary>
	/// The edit mode HUD's Done, and a placement's Cancel: edit mode ends, sending the moves made
	/// in it and dropping a building not yet placed.
	/// </summary>
	public void EndEditModeClicked()
	{
		if (editor != null)
		{
			editor.EndEditMode();
		}
	}

	/// <summary>
	/// A placement's Confirm: the building is put down where it is shown, and edit mode ends.
	/// </summary>
	public void ConfirmPlacementClicked()
	{
		if (editor != null)
		{
			editor.ConfirmPlacement();
			editor.EndEditMode();
		}
	}

	private void OnDestroy()
	{
		Follow(null);
	}
}
