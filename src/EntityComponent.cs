/*
 * Base class for per-entity components. It holds the owning TileEntity and exposes shortcuts to
 * that entity's template, world, tiles, position and sibling components, all read through the
 * entity. Because of this, every accessor needs SetParent to have been called first. Subclasses
 * override the empty hooks for ticking, view setup, layout load and save, and removal.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class EntityComponent
{
	/// <summary>
	/// Stays null until SetParent runs. Until then, any property that reads through it throws
	/// NullReferenceException.
	/// </summary>
	private TileEntity _entity;

	public TileEntity Entity
	{
		get
		{
			return this._entity;
		}
	}

	public global::com.torvinex.wolf.config.EntityTemplate Template
	{
		get
		{
			return this._entity.Template;
		}
	}

	/// <summary>
	/// Returns null when the template is not a building. TemplateAsTroop below works the same way
	/// for troops.
	/// </summary>
	public global::com.torvinex.wolf.config.BuildingTemplate TemplateAsBuilding
	{
		get
		{
			return this.Template as global::com.torvinex.wolf.config.BuildingTemplate;
		}
	}

	public global::com.torvinex.wolf.config.TroopTemplate TemplateAsTroop
	{
		get
		{
			return this.Template as global::com.torvinex.wolf.config.TroopTemplate;
		}
	}

	public TileWorld World
	{
		get
		{
			return this._entity.World;
		}
	}

	public AbilityCaster Caster
	{
		get
		{
			return this.World.AbilitiesCaster;
		}
	}

	public EffectsFactory EffectsCaster
	{
		get
		{
			return this.World.EffectsCaster;
		}
	}

	public TileMap Tiles
	{
		get
		{
			return this._entity.Tiles;
		}
	}

	public EntityPosition Position
	{
		get
		{
			return this._entity.Position;
		}
	}

	public EntityStatus Status
	{
		get
		{
			return this.Entity.Status;
		}
	}

	public EntityEffects Effects
	{
		get
		{
			return this.Entity.Effects;
		}
	}

	public EntityAbilities Abilities
	{
		get
		{
			return this.Entity.Abilities;
		}
	}

	public EntityOwner Owner
	{
		get
		{
			return this.Entity.Owner;
		}
	}

	public EntityOwner AssumedOwner
	{
		get
		{
			return this.Entity.AssumedOwner;
		}
	}

	public EntityNavigation Navigation
	{
		get
		{
			return this.Entity.Navigation;
		}
	}

	public EntityBuilding Building
	{
		get
		{
			return this.Entity.Building;
		}
	}

	public Vector3 CenterPosition
	{
		get
		{
			return this.Position.Center;
		}
	}

	public virtual TileEntity TargetEntity
	{
		get
		{
			EntityNavigation navigation = this.Navigation;
			// Returns null when there is no navigation component.
			return (!(navigation == null)) ? navigation.TargetEntity : null;
		}
	}

	public virtual bool Busy
	{
		get
		{
			return this.Status.Busy;
		}
	}

	/// <summary>
	/// Setting the same parent again is allowed. Setting a different one throws, and that includes
	/// null once a parent is set.
	/// </summary>
	public virtual void SetParent(TileEntity parent)
	{
		if (this._entity != null && this._entity != parent)
		{
			throw new System.Exception("Component already has parent. " + this);
		}
		this._entity = parent;
	}

	public virtual void Tick(float deltaTime)
	{
	}

	public virtual void PopulateViewComponents(GameObject go)
	{
	}

	public virtual void PopulateFromLayoutTO(global::com.torvinex.wolf.config.LayoutEntity to)
	{
	}

	public virtual void PopulateToLayoutTO(global::com.torvinex.wolf.config.LayoutEntity to)
	{
	}

	public virtual void OnRemoved()
	{
	}

	/// <summary>
	/// The task runs on the owning entity, with this component passed along as its owner.
	/// </summary>
	public TileTask StartTask(IEnumerator enumerator)
	{
		return this._entity.StartTask(enumerator, this);
	}

	/// <summary>
	/// Produces "[TypeName templateId:entityId]". It falls back to the default type name when there
	/// is no entity or no template.
	/// </summary>
	public override string ToString()
	{
		if (this._entity != null && this.Template != null)
		{
			return string.Format("[{0} {1}:{2}]", base.GetType().Name, ConfigUtils.GetId(this.Template), (this._entity != null) ? this._entity.Id.ToString() : "?");
		}
		return base.ToString();
	}
}
