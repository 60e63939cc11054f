/*
 * Builds tile entities and keeps the world's entity id counters. Create replaces an id of 0 with a
 * weak negative id, links the entity to its owner's entity and lets the subclass attach
 * components, and Add also places the entity and puts it in the world. PopulateFromLayoutTO loads
 * a saved layout and moves the id counter above the highest layout id, and PopulateLayoutTO writes
 * one back. ApplyRaidableResources finds buildings by id, so it relies on the layout already being
 * loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public abstract class EntityFactory : TileWorldComponent
{
	/// <summary>
	/// Template for the off-map entity that carries each player's owner component.
	/// </summary>
	private EntityTemplate OwnerTemplate;
	/// <summary>
	/// Positive ids count up from 1; GenerateId returns the current value and then increments it.
	/// </summary>
	private int nextUniqueIndex = 1;

	/// <summary>
	/// Weak ids count down from -1000, so the first is -1000 and the next -1001, apart from
	/// positive layout ids.
	/// </summary>
	private int nextWeakIndex = -1000;
	private BuildingTemplate _slaveTemplate;

	public EntityFactory()
	{
		OwnerTemplate = new EntityTemplate(Config.Root);
	}

	/// <summary>
	/// Creates and adds an Entity to the world. By default WorldComponents and the TileEntity are setup
	/// based off of its Template type.
	/// </summary>
	public TileEntity Add(EntityTemplate template, EntityOwner owner, int id, float x, float y, float z = 0.0f)
	{
		TileEntity entity = Create(template, owner, id);
		entity.Position.SetCenterPosition(new Vector3(x, y, z));
		World.Entities.Add(entity);
		return entity;
	}

	/// <summary>
	/// Creates the Entity and assigns its Components based off of Template, however the Entity is not added to the world.
	/// </summary>
	public TileEntity Create(EntityTemplate template, EntityOwner owner, int id, ShuttleTemplate shuttle = null)
	{
		// An id of 0 asks for a generated weak id; any other value, including negatives, is kept.
		if (id == 0)
		{
			id = GenerateWeakId();
		}
		TileEntity entity = new TileEntity(template, owner, id);
		// The parent is set before SetupEntity, so components added there can reach the owner's
		// entity.
		entity.ParentEntity = owner.Entity;
		SetupEntity(entity, shuttle);
		return entity;
	}

	public abstract void SetupEntity(TileEntity entity, ShuttleTemplate shuttle);

	public int GenerateId()
	{
		return nextUniqueIndex++;
	}

	public int GenerateWeakId()
	{
		return nextWeakIndex--;
	}

	public int GetLastUniqueIndex()
	{
		// After GenerateId has returned 1 and 2, nextUniqueIndex is 3 and this returns 2; before
		// any call it returns 0.
		return nextUniqueIndex - 1;
	}

	public int GetLastWeakIndex()
	{
		// Before any weak id is handed out this returns -999, one above the first weak id.
		return nextWeakIndex + 1;
	}

	public virtual EntityOwner CreatePlayerEntity(WorldPlayerInfo player)
	{
		EntityOwner owner = new EntityOwner(player);
		// The owner entity sits off-map at (-5,-5) with a weak id, and its owner component is
		// attached after it is added to the world.
		TileEntity ownerEntity = Add(OwnerTemplate, owner, 0, -5, -5);
		ownerEntity.AddComponent(owner);
		return owner;
	}

	public virtual void PopulateFromLayoutTO(VillageLayout layout)
	{
		GameConfig Config = global::Config.Shared;
		// The first pass finds the highest layout id; baseIndex starts at 1, so ids 3, 7 and 5
		// give a next id of 8, and an empty layout gives 2.
		uint baseIndex = 1;

		HashSet<uint> idSet = new HashSet<uint>();
		foreach (LayoutEntity layoutEntity in layout.entities)
		{
			if (baseIndex < layoutEntity.id)
			{
				baseIndex = layoutEntity.id;
			}
		}
		nextUniqueIndex = (int)baseIndex + 1;
		foreach (LayoutEntity layoutEntity in layout.entities)
		{
			if (baseIndex < layoutEntity.id)
			{
				baseIndex = layoutEntity.id;
			}

			// A duplicate id is replaced with GenerateId. nextUniqueIndex already starts above the
			// highest layout id, so the new id cannot clash with a layout id that comes later.
			if (!idSet.Add(layoutEntity.id))
			{
				uint newId = (uint)GenerateId();
				Logger.ErrorCh(Tile.Tileworld, "Conflicting entity index " + layoutEntity.id + " reassigned to -> " + newId + " for a " + layoutEntity.entityId);

				layoutEntity.id = newId;
			}

			if (layoutEntity.type == LayoutEntityType.Building)
			{
				BuildingTemplate template = Config.GetBuildingById(layoutEntity.entityId);
				// Unknown building ids and ignored buildings are skipped, but their ids still stay
				// in idSet.
				if (template == null || ShouldIgnoreBuilding(template))
				{
					continue;
				}
				EntityOwner owner = Owners.GetOwner(layoutEntity.owner);
				// The owner is looked up from the layout's owner value, and the new entity then
				// reads the rest of its layout entry.
				Add(template, owner, (int)layoutEntity.id, layoutEntity.x, layoutEntity.y).PopulateFromLayoutTO(layoutEntity);
			}
			else if (layoutEntity.type == LayoutEntityType.Troop)
			{
				TroopTemplate template = Config.GetTroopById(layoutEntity.entityId);
				if (template == null)
				{
					continue;
				}
				EntityOwner owner = Owners.GetOwner(layoutEntity.owner);
				Add(template, owner, (int)layoutEntity.id, layoutEntity.x, layoutEntity.y).PopulateFromLayoutTO(layoutEntity);
			}
		}
		// This keeps any ids handed out while reassigning duplicates during the loop.
		nextUniqueIndex = Math.Max(nextUniqueIndex, (int)baseIndex + 1);
	}

	public bool ShouldIncludeEntityInLayoutTO(TileEntity entity)
	{
		return entity.Template is TroopTemplate || entity.Template is BuildingTemplate;
	}

	public virtual VillageLayout PopulateLayoutTO(Func<TileEntity, bool> includePredicate = null)
	{
		VillageLayout layout = new VillageLayout();
		// With no predicate given, troops and buildings are both saved.
		if (includePredicate == null)
		{
			includePredicate = ShouldIncludeEntityInLayoutTO;
		}

		List<LayoutEntity> entities = new List<LayoutEntity>();
		foreach (TileEntity entity in World.Entities.Entities)
		{
			if (entity.CanPopulateLayoutTO() && includePredicate(entity))
			{
				LayoutEntity layoutEntity = new LayoutEntity();
				entity.PopulateToLayoutTO(layoutEntity);
				entities.Add(layoutEntity);
			}
		}

		layout.entities = entities.ToArray();
		return layout;
	}

	public virtual void ApplyRaidableResources(RaidableTO raidable)
	{
		foreach (RaidableBuildingTO building in raidable.buildings)
		{
			int id = building.buildingId;
			// Each raid entry is matched by a linear search over the world's entities on its id.
			TileEntity entity = World.Entities.Entities.Find(e => e.Id == id);
			if (entity != null)
			{
				EntityResourceStorage storageComponent = entity.FindComponent<EntityResourceStorage>();
				// Buildings without storage get a new storage component so the raid amounts can be
				// set.
				if (storageComponent == null)
				{
					storageComponent = new EntityResourceStorage();
					entity.AddComponent(storageComponent);
				}
				foreach (Resource resource in building.resource)
				{
					// Amounts replace stored values per resource type; each matched building is
					// then marked as stealable.
					storageComponent.Resources.Set(resource.type, resource.amount);
				}
				entity.Effects.AddEffect(new ResourceStealableEffect());
			}
			else
			{
				Logger.ErrorCh(Tile.Tileworld, "Failed to find raidable building id: " + id);
			}
		}
	}

	public BuildingTemplate GetLargeWallSlaveTempate(BuildingTemplate parent)
	{
		// One 1x1 template at level -1 is created once and returned for any parent.
		if (_slaveTemplate == null)
		{
			_slaveTemplate = new BuildingTemplate(Config.Root)
			{
				id = Constants.WALL_SLAVE_ID,
				level = -1,
				width = 1,
				height = 1,
			};
		}
		return _slaveTemplate;
	}

	protected virtual bool ShouldIgnoreBuilding(BuildingTemplate template)
	{
		return false;
	}
}
