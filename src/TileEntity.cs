using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// One thing in a TileWorld: a building, a troop, a projectile or a player. Its behaviour lives in
/// its components: every entity has a position, a status, abilities and effects, and the factory
/// adds the rest from its template. The entity learns its world from its parent (the player entity
/// that owns it) or when it is added to the world's entities.
/// </summary>
public class TileEntity
{
	private readonly List<EntityComponent> components = new List<EntityComponent>();
	private readonly List<EntityComponent> pausers = new List<EntityComponent>();
	private TileEntity parentEntity;

	public int Id { get; private set; }
	public EntityTemplate Template { get; private set; }
	public EntityOwner Owner { get; private set; }
	public TileWorld World { get; private set; }

	public EntityPosition Position { get; private set; }
	public EntityStatus Status { get; private set; }
	public EntityAbilities Abilities { get; private set; }
	public EntityEffects Effects { get; private set; }
	public EntityNavigation Navigation { get; private set; }
	public EntityBuilding Building { get; private set; }
	public EntityTechnique Technique { get; private set; }
	public EntityFormChange FormChange { get; private set; }

	/// <summary>
	/// The owner whose side the entity fights for; differs from Owner while an effect has switched
	/// its side.
	/// </summary>
	public EntityOwner AssumedOwner
	{
		get { return assumedOwner ?? Owner; }
		set { assumedOwner = value; }
	}
	private EntityOwner assumedOwner;

	public ShuttleTemplate ShuttleTemplate;
	public string VariantName = string.Empty;
	public float TickRate = 1f;

	public bool IsRemoved { get; private set; }

	public event Action<string> OnAnimationEvent;

	public TileEntity(EntityTemplate template, EntityOwner owner, int id)
	{
		Template = template;
		Owner = owner;
		Id = id;

		AddComponent(new EntityPosition());
		AddComponent(new EntityStatus());
		AddComponent(new EntityAbilities());
		if (TemplateAsTroop != null && TemplateAsTroop.GetTechnique() != null)
		{
			AddComponent(new EntityTechnique());
		}
	}

	public TileEntity ParentEntity
	{
		get { return parentEntity; }
		set
		{
			parentEntity = value;
			if (value != null && World == null && value.World != null)
			{
				AttachToWorld(value.World);
			}
		}
	}

	/// <summary>
	/// Joins the entity to its world; the components that need the world (effects) are added
	/// here.
	/// </summary>
	public void AttachToWorld(TileWorld world)
	{
		if (World != null)
		{
			return;
		}
		World = world;
		if (Effects == null)
		{
			AddComponent(new EntityEffects());
		}
		if (TemplateAsTroop != null && FormChange == null)
		{
			AddComponent(new EntityFormChange());
		}
	}

	public BuildingTemplate TemplateAsBuilding
	{
		get { return Template as BuildingTemplate; }
	}

	public TroopTemplate TemplateAsTroop
	{
		get { return Template as TroopTemplate; }
	}

	public TileMap Tiles
	{
		get { return World != null ? World.Tiles : null; }
	}

	public EffectsFactory EffectsCaster
	{
		get { return World.EffectsCaster; }
	}

	public Vector3 CenterPosition
	{
		get { return Position.Center; }
	}

	/// <summary>
	/// Where the view draws the entity: the ground is the view's x/z plane and height is view y.
	/// </summary>
	public Vector3 ViewPosition
	{
		get
		{
			Vector3 c = Position.Center;
			return new Vector3(c.x, c.z, c.y);
		}
	}

	/// <summary>
	/// The view position a frame ahead, as the navigation projects it; the plain view position when
	/// the entity does not move.
	/// </summary>
	public Vector3 ProjectedViewPosition
	{
		get
		{
			if (Navigation != null)
			{
				return Navigation.GetProjectedViewPosition(Time.deltaTime);
			}
			return ViewPosition;
		}
	}

	/// <summary>
	/// The way the view should turn the entity a frame ahead.
	/// </summary>
	public Quaternion ProjectedViewOrientation
	{
		get { return Navigation != null ? Navigation.GetProjectedViewOrientation(Time.deltaTime) : Quaternion.identity; }
	}

	/// <summary>
	/// What the entity's navigation is going for.
	/// </summary>
	public TileEntity TargetEntity
	{
		get { return Navigation != null ? Navigation.TargetEntity : null; }
	}

	public bool Targetable
	{
		get
		{
			if (IsRemoved || !Status.Alive || (TemplateAsBuilding == null && TemplateAsTroop == null))
			{
				return false;
			}
			return Navigation == null || Navigation.IsTargetable();
		}
	}

	/// <summary>
	/// Players and other bookkeeping entities have no view.
	/// </summary>
	public bool ViewRepresentable
	{
		get { return !IsRemoved && (TemplateAsBuilding != null || TemplateAsTroop != null || Template is ProjectileTemplate); }
	}

	public T AddComponent<T>(T component) where T : EntityComponent
	{
		if (component is EntityNavigation)
		{
			// One navigation drives the entity; a new one takes over from the current one, which
			// its owner may add back later.
			if (Navigation != null && Navigation != component)
			{
				components.Remove(Navigation);
			}
			Navigation = component as EntityNavigation;
		}
		else if (components.Contains(component))
		{
			return component;
		}

		if (component is EntityPosition) Position = component as EntityPosition;
		if (component is EntityStatus) Status = component as EntityStatus;
		if (component is EntityAbilities) Abilities = component as EntityAbilities;
		if (component is EntityEffects) Effects = component as EntityEffects;
		if (component is EntityBuilding) Building = component as EntityBuilding;
		if (component is EntityTechnique) Technique = component as EntityTechnique;
		if (component is EntityFormChange) FormChange = component as EntityFormChange;

		if (!components.Contains(component))
		{
			components.Add(component);
		}
		component.SetParent(this);
		return component;
	}

	public void RemoveComponent(EntityComponent component)
	{
		if (components.Remove(component))
		{
			if (component == Navigation) Navigation = null;
			if (component == Building) Building = null;
			if (component == Technique) Technique = null;
			if (component == FormChange) FormChange = null;
			pausers.Remove(component);
			component.OnRemoved();
		}
	}

	public T FindComponent<T>() where T : class
	{
		for (int i = 0, imax = components.Count; i < imax; i++)
		{
			T found = components[i] as T;
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public void ForEachComponent<T>(Action<T> callback) where T : class
	{
		for (int i = 0; i < components.Count; i++)
		{
			T c = components[i] as T;
			if (c != null)
			{
				callback(c);
			}
		}
	}

	/// <summary>
	/// While any component holds the entity paused, only the pausing components tick.
	/// </summary>
	public void PauseForComponent(EntityComponent component)
	{
		if (!pausers.Contains(component))
		{
			pausers.Add(component);
		}
	}

	public void UnpauseForComponent(EntityComponent component)
	{
		pausers.Remove(component);
	}

	public bool IsPaused
	{
		get { return pausers.Count > 0; }
	}

	public void Tick(float deltaTime)
	{
		if (IsRemoved)
		{
			return;
		}
		deltaTime *= TickRate;
		// Components added during this tick wait for the next one.
		int count = components.Count;
		for (int i = 0; i < count && i < components.Count; i++)
		{
			EntityComponent component = components[i];
			// Effects keep their own time, so a sleeping entity wakes up.
			if (pausers.Count == 0 || pausers.Contains(component) || component == Effects)
			{
				component.Tick(deltaTime);
			}
			if (IsRemoved)
			{
				return;
			}
		}
		if (Navigation != null && !IsPaused)
		{
			Navigation.HandleGravity(deltaTime);
		}
	}

	public TileTask StartTask(IEnumerator enumerator, EntityComponent component)
	{
		return World.TaskRunner.Start(this, enumerator, component);
	}

	public void TriggerAnimationEvent(string eventName)
	{
		if (OnAnimationEvent != null)
		{
			OnAnimationEvent(eventName);
		}
	}

	/// <summary>
	/// Takes the entity out of its world: its components are told, then its tiles, its owner and
	/// the world's listeners.
	/// </summary>
	public void Remove()
	{
		if (IsRemoved)
		{
			return;
		}
		IsRemoved = true;
		for (int i = 0; i < components.Count; i++)
		{
			components[i].OnRemoved();
		}
		if (World != null)
		{
			World.Entities.Remove(this);
		}
	}

	public EntityVariantTemplate Variant
	{
		get
		{
			BuildingTemplate building = TemplateAsBuilding;
			if (building == null || string.IsNullOrEmpty(VariantName) || building.variants == null)
			{
				return null;
			}
			return Array.Find(building.variants, v => v != null && v.name == VariantName);
		}
	}

	/// <summary>
	/// The abilities of the entity's variant, or of its template.
	/// </summary>
	public AbilityTemplate[] GetAbilities()
	{
		EntityVariantTemplate variant = Variant;
		if (variant != null)
		{
			return variant.abilities;
		}
		if (TemplateAsBuilding != null)
		{
			return TemplateAsBuilding.abilities;
		}
		if (TemplateAsTroop != null)
		{
			return TemplateAsTroop.abilities;
		}
		return new AbilityTemplate[0];
	}

	public EffectTemplate[] GetPassiveEffects()
	{
		EntityVariantTemplate variant = Variant;
		if (variant != null)
		{
			return variant.passiveEffects;
		}
		if (TemplateAsBuilding != null)
		{
			return TemplateAsBuilding.passiveEffects;
		}
		if (TemplateAsTroop != null)
		{
			return TemplateAsTroop.passiveEffects;
		}
		return null;
	}

	public string[] GetTags()
	{
		if (TemplateAsBuilding != null)
		{
			return TemplateAsBuilding.GetTags();
		}
		if (TemplateAsTroop != null)
		{
			return TemplateAsTroop.GetTags();
		}
		return new string[0];
	}

	/// <summary>
	/// True when the entity has at least one of the tags; an empty list matches nothing.
	/// </summary>
	public bool HasAnyOptionalTag(string[] tags)
	{
		if (tags == null)
		{
			return false;
		}
		string[] own = GetTags();
		foreach (string tag in tags)
		{
			if (ArrayUtils.Contains(own, tag))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsWall()
	{
		return TemplateAsBuilding != null && ArrayUtils.Contains(TemplateAsBuilding.GetTags(), "wall");
	}

	public bool IsEnterring()
	{
		EntityEntrance entrance = FindComponent<EntityEntrance>();
		return entrance != null && entrance.IsEnterring();
	}

	/// <summary>
	/// Entities made up by the world (weak ids, wall pieces) are not saved in a layout.
	/// </summary>
	public bool CanPopulateLayoutTO()
	{
		return !IsRemoved && Id > 0 && !(TemplateAsBuilding != null && TemplateAsBuilding.level < 0);
	}

	public void PopulateFromLayoutTO(LayoutEntity to)
	{
		for (int i = 0; i < components.Count; i++)
		{
			components[i].PopulateFromLayoutTO(to);
		}
	}

	public void PopulateToLayoutTO(LayoutEntity to)
	{
		to.id = (uint)Id;
		to.entityId = ConfigUtils.GetId(Template);
		to.type = TemplateAsBuilding != null ? LayoutEntityType.Building : (TemplateAsTroop != null ? LayoutEntityType.Troop : LayoutEntityType.UnknownEntityType);
		to.x = Position.Center.x;
		to.y = Position.Center.y;
		to.owner = Owner != null && Owner.PlayerInfo != null ? Owner.PlayerInfo.Index : 0;
		for (int i = 0; i < components.Count; i++)
		{
			components[i].PopulateToLayoutTO(to);
		}
	}

	public override string ToString()
	{
		return "[" + (Template != null ? ConfigUtils.GetId(Template) : "entity") + ":" + Id + "]";
	}
}
