using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

/// <summary>
/// Edit mode of the player's base: which entities are selected, moving buildings to free tiles, and
/// placing a new building. Moves made in edit mode are sent to the server when it ends.
/// </summary>
public class WorldEditor : TileWorldComponent
{
	public readonly List<TileEntity> Selections = new List<TileEntity>();
	private readonly Dictionary<TileEntity, Vector3> moved = new Dictionary<TileEntity, Vector3>();

	public bool EditMode { get; private set; }

	/// <summary>
	/// The building being placed and where, while a bought building is put down.
	/// </summary>
	public BuildingTemplate PlacingTemplate { get; private set; }
	public TilePosition PlacingPosition { get; private set; }

	/// <summary>
	/// The building shown while it is placed; it has a weak id, so no layout keeps it.
	/// </summary>
	private TileEntity placing;

	public event Action<bool> EditModeChanged;
	public event Action SelectionsChanged;

	/// <summary>
	/// Makes entity the only selection, when it can be selected; otherwise nothing is selected.
	/// </summary>
	public void Select(TileEntity entity)
	{
		Selections.Clear();
		if (entity != null && !entity.IsRemoved && entity.FindComponent<EntitySelectable>() != null)
		{
			Selections.Add(entity);
		}
		NotifySelectionsChanged();
	}

	public void Deselect()
	{
		if (Selections.Count > 0)
		{
			Selections.Clear();
			NotifySelectionsChanged();
		}
	}

	/// <summary>
	/// Enters edit mode, with focus selected when given.
	/// </summary>
	public void StartEditMode(TileEntity focus)
	{
		if (!EditMode)
		{
			EditMode = true;
			moved.Clear();
			if (EditModeChanged != null)
			{
				EditModeChanged(true);
			}
		}
		if (focus != null)
		{
			Select(focus);
		}
	}

	/// <summary>
	/// Leaves edit mode and sends the moves made in it.
	/// </summary>
	public void EndEditMode()
	{
		if (!EditMode)
		{
			return;
		}
		List<MoveBuildingTO> moves = new List<MoveBuildingTO>();
		foreach (KeyValuePair<TileEntity, Vector3> move in moved)
		{
			if (!move.Key.IsRemoved && move.Key.CenterPosition != move.Value)
			{
				moves.Add(new MoveBuildingTO { buildingId = move.Key.Id, x = Mathf.RoundToInt(move.Key.CenterPosition.x), y = Mathf.RoundToInt(move.Key.CenterPosition.y) });
			}
		}
		moved.Clear();
		CancelPlacement();
		EditMode = false;
		Deselect();
		if (moves.Count > 0)
		{
			comms.EditVillageCommand.CreateAndEnqueue(moves);
		}
		if (EditModeChanged != null)
		{
			EditModeChanged(false);
		}
	}

	/// <summary>
	/// Enters edit mode to put a new building of template down, shown first at position.
	/// </summary>
	public void StartPlacement(BuildingTemplate template, TilePosition position)
	{
		StartEditMode(null);
		Deselect();
		CancelPlacement();
		PlacingTemplate = template;
		PlacingPosition = position;
		placing = World.Factory.Add(template, World.DefensiveOwner, 0, PlacingCenter(position).x, PlacingCenter(position).y);
		NotifySelectionsChanged();
	}

	/// <summary>
	/// Drops the building being placed.
	/// </summary>
	public void CancelPlacement()
	{
		if (PlacingTemplate != null)
		{
			placing.Remove();
			placing = null;
			PlacingTemplate = null;
			NotifySelectionsChanged();
		}
	}

	/// <summary>
	/// Moves the building being placed to position when it fits there.
	/// </summary>
	public void MovePlacement(TilePosition position)
	{
		Vector3 center = PlacingCenter(position);
		if (PlacingTemplate != null && IsFree(center, Mathf.Max(1, PlacingTemplate.width), Mathf.Max(1, PlacingTemplate.height), placing))
		{
			PlacingPosition = position;
			placing.Position.SetCenterPosition(center);
		}
	}

	/// <summary>
	/// Puts the building being placed into the world where it is shown, paying for it.
	/// </summary>
	public void ConfirmPlacement()
	{
		if (PlacingTemplate != null)
		{
			BuildingTemplate template = PlacingTemplate;
			Vector3 center = placing.CenterPosition;
			CancelPlacement();
			comms.PlaceBuildingCommand.CreateAndEnqueue(World, template, center);
		}
	}

	/// <summary>
	/// The centre of the footprint of the building being placed at position, its centre tile (an
	/// odd width centres on a tile, an even one on a tile corner).
	/// </summary>
	private Vector3 PlacingCenter(TilePosition position)
	{
		return new Vector3(position.x + (Mathf.Max(1, PlacingTemplate.width) % 2) * 0.5f, position.y + (Mathf.Max(1, PlacingTemplate.height) % 2) * 0.5f, 0f);
	}

	/// <summary>
	/// True when a footprint of width by height centred on center fits inside the world without
	/// covering another building (ignoring ignore).
	/// </summary>
	public bool IsFree(Vector3 center, int width, int height, TileEntity ignore)
	{
		int x0 = Mathf.FloorToInt(center.x - width * 0.5f + 0.001f);
		int y0 = Mathf.FloorToInt(center.y - height * 0.5f + 0.001f);
		for (int x = x0; x < x0 + width; x++)
		{
			for (int y = y0; y < y0 + height; y++)
			{
				TileContainer tile = Tiles.Get(x, y);
				if (tile == null)
				{
					return false;
				}
				foreach (TileEntity e in tile.EntitiesByBlock)
				{
					if (e != ignore && !e.IsRemoved)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Moves the selected building to center when it fits there; returns whether it moved.
	/// </summary>
	public bool MoveSelection(Vector3 center)
	{
		if (!EditMode || Selections.Count != 1 || Selections[0].TemplateAsBuilding == null)
		{
			return false;
		}
		TileEntity entity = Selections[0];
		BuildingTemplate t = entity.TemplateAsBuilding;
		if (!IsFree(center, Mathf.Max(1, t.width), Mathf.Max(1, t.height), entity))
		{
			return false;
		}
		if (!moved.ContainsKey(entity))
		{
			moved[entity] = entity.CenterPosition;
		}
		entity.Position.SetCenterPosition(new Vector3(center.x, center.y, entity.CenterPosition.z));
		return true;
	}

	private void NotifySelectionsChanged()
	{
		if (SelectionsChanged != null)
		{
			SelectionsChanged();
		}
	}

	public override void OnDemotedFromPrimaryWorld()
	{
		EndEditMode();
	}
}
