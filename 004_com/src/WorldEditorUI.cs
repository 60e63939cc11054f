using System;
using UnityEngine;

/// <summary>
/// The home HUD's side of the world editor: it follows the primary world's editor and tells the
/// HUD when edit mode changes, and while selectable it turns taps on the world into selections (a
/// tap on a building selects it; a tap on empty ground deselects, or moves the selected building
/// there in edit mode).
/// </summary>
public class WorldEditorUI : MonoBehaviour
{
	private WorldEditor editor;

	/// <summary>
	/// False while something else (the chat) takes the taps.
	/// </summary>
	public bool Selectable = true;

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
		if (building != null)
		{
			editor.Select(building);
		}
		else if (editor.EditMode && editor.Selections.Count == 1 && editor.Selections[0].TemplateAsBuilding != null)
		{
			// The footprint is put on whole tiles: an odd width centres on a tile, an even one on
			// a tile corner.
			int w = Mathf.Max(1, editor.Selections[0].TemplateAsBuilding.width);
			int h = Mathf.Max(1, editor.Selections[0].TemplateAsBuilding.height);
			float x = w % 2 == 1 ? Mathf.FloorToInt(ground.x) + 0.5f : Mathf.RoundToInt(ground.x);
			float y = h % 2 == 1 ? Mathf.FloorToInt(ground.z) + 0.5f : Mathf.RoundToInt(ground.z);
			editor.MoveSelection(new Vector3(x, y, 0f));
		}
		else
		{
			editor.Deselect();
		}
	}

	private void OnDestroy()
	{
		Follow(null);
	}
}
