using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A panel of the home base's context menu, showing the selected entity. Populate takes the entity
/// (and its building template); End says the panel is done, which closes the menu holding it or
/// hands on to the panel that holds this one.
/// </summary>
public class CanvasContextBase : MonoBehaviour
{
	/// <summary>
	/// Raised when the panel has ended.
	/// </summary>
	public event Action Ended;

	/// <summary>
	/// The entity the panel shows; null until the first Populate.
	/// </summary>
	public TileEntity CurrentEntity { get; private set; }

	/// <summary>
	/// The building template of the entity shown.
	/// </summary>
	protected BuildingTemplate buildingTemplate;

	public virtual void Populate(TileEntity entity)
	{
		CurrentEntity = entity;
		buildingTemplate = entity != null ? entity.TemplateAsBuilding : null;
	}

	/// <summary>
	/// The back action: true when the panel went back a page itself, false when it has none to go
	/// back to.
	/// </summary>
	public virtual bool TryGoBack()
	{
		return false;
	}

	protected virtual void End()
	{
		if (Ended != null)
		{
			Ended();
		}
	}
}
