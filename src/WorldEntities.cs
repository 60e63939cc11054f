using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// All entities of a world, in the order they were added, which is the order they tick in. Adding
/// an entity joins it to the world, its tiles and its owner; removing it takes it out again.
/// </summary>
public class WorldEntities : TileWorldComponent
{
	public readonly List<TileEntity> Entities = new List<TileEntity>();

	public event Action<TileEntity> Added;
	public event Action<TileEntity> Removed;

	public void Add(TileEntity entity)
	{
		if (entity == null || entity.IsRemoved || Entities.Contains(entity))
		{
			return;
		}
		entity.AttachToWorld(World);
		Entities.Add(entity);
		entity.Position.OnAddedToWorld();
		if (entity.Owner != null)
		{
			entity.Owner.AddOwned(entity);
		}
		if (Added != null)
		{
			Added(entity);
		}
	}

	/// <summary>
	/// Called by TileEntity.Remove once the entity's components have been told.
	/// </summary>
	public void Remove(TileEntity entity)
	{
		if (!Entities.Remove(entity))
		{
			return;
		}
		World.Tiles.Remove(entity);
		if (entity.Owner != null)
		{
			entity.Owner.RemoveOwned(entity);
		}
		if (Removed != null)
		{
			Removed(entity);
		}
	}

	public override void Tick(float deltaTime)
	{
		// Entities added during the tick start on the next one; removed ones are skipped.
		TileEntity[] ticking = Entities.ToArray();
		for (int i = 0; i < ticking.Length; i++)
		{
			if (!ticking[i].IsRemoved)
			{
				ticking[i].Tick(deltaTime);
			}
		}
	}

	/// <summary>
	/// Calls back each entity until the callback returns false.
	/// </summary>
	public void ForEachEntity(Func<TileEntity, bool> callback)
	{
		for (int i = 0; i < Entities.Count; i++)
		{
			if (!callback(Entities[i]))
			{
				return;
			}
		}
	}

	/// <summary>
	/// Calls back the building of each targetable building until the callback returns false.
	/// </summary>
	public void ForEachTargetableBuilding(Func<EntityBuilding, bool> callback)
	{
		for (int i = 0; i < Entities.Count; i++)
		{
			TileEntity e = Entities[i];
			if (e.Building != null && e.Targetable)
			{
				if (!callback(e.Building))
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Calls back the building of each building entity until the callback returns false.
	/// </summary>
	public void ForEachBuilding(Func<EntityBuilding, bool> callback)
	{
		for (int i = 0; i < Entities.Count; i++)
		{
			if (Entities[i].Building != null && !Entities[i].IsRemoved)
			{
				if (!callback(Entities[i].Building))
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Brings the buildings in line with the layout the server has validated (the defender's
	/// profile layout): buildings it lacks leave, buildings it adds come in, and each other building
	/// takes its position, level and state from it.
	/// </summary>
	public void SyncValidatedBuildings()
	{
		PlayerProfile profile = Setup.Defender != null ? Setup.Defender.Profile : null;
		VillageLayout layout = profile != null && profile.Layout != null ? profile.Layout : Setup.Layout;
		if (layout == null || layout.entities == null)
		{
			return;
		}
		Dictionary<int, LayoutEntity> validated = new Dictionary<int, LayoutEntity>();
		foreach (LayoutEntity layoutEntity in layout.entities)
		{
			if (layoutEntity != null && layoutEntity.type == LayoutEntityType.Building)
			{
				validated[(int)layoutEntity.id] = layoutEntity;
			}
		}
		foreach (TileEntity entity in Entities.ToArray())
		{
			if (entity.Building == null || !entity.CanPopulateLayoutTO())
			{
				continue;
			}
			LayoutEntity layoutEntity;
			if (!validated.TryGetValue(entity.Id, out layoutEntity))
			{
				entity.Remove();
				continue;
			}
			validated.Remove(entity.Id);
			if (layoutEntity.entityId != entity.TemplateAsBuilding.id)
			{
				entity.Remove();
				AddFromLayout(layoutEntity);
			}
			else
			{
				entity.Position.SetCenterPosition(new UnityEngine.Vector3(layoutEntity.x, layoutEntity.y, entity.CenterPosition.z));
				entity.PopulateFromLayoutTO(layoutEntity);
			}
		}
		foreach (LayoutEntity layoutEntity in validated.Values)
		{
			AddFromLayout(layoutEntity);
		}
	}

	private void AddFromLayout(LayoutEntity layoutEntity)
	{
		BuildingTemplate template = global::Config.Shared.GetBuildingById(layoutEntity.entityId);
		EntityOwner owner = World.Owners.GetOwner(layoutEntity.owner);
		if (template != null && owner != null)
		{
			World.Factory.Add(template, owner, (int)layoutEntity.id, layoutEntity.x, layoutEntity.y).PopulateFromLayoutTO(layoutEntity);
		}
	}

	public IEnumerable<EntityBuilding> IterateBuildings()
	{
		for (int i = 0; i < Entities.Count; i++)
		{
			if (Entities[i].Building != null && !Entities[i].IsRemoved)
			{
				yield return Entities[i].Building;
			}
		}
	}

	/// <summary>
	/// The defender's castle.
	/// </summary>
	public TileEntity FindCastle()
	{
		EntityOwner defender = World.DefensiveOwner;
		return defender != null ? defender.Castle : null;
	}

	/// <summary>
	/// The building where troops are upgraded.
	/// </summary>
	public TileEntity FindWorkshop()
	{
		return Entities.Find(e => !e.IsRemoved && e.TemplateAsBuilding != null && e.TemplateAsBuilding.type == BuildingType.TroopUpgrade);
	}

	public TileEntity FindShuttle(ShuttleTemplate shuttle)
	{
		if (shuttle == null)
		{
			return null;
		}
		return Entities.Find(e => !e.IsRemoved && e.ShuttleTemplate == shuttle);
	}

	/// <summary>
	/// Makes the entity of a troop shuttle for owner, out of sight until its navigation brings it
	/// in.
	/// </summary>
	public TileEntity CreateShuttle(ShuttleTemplate shuttle, EntityOwner owner)
	{
		if (shuttle == null || shuttle.shuttleTemplate == null)
		{
			return null;
		}
		TileEntity entity = World.Factory.Create(shuttle.shuttleTemplate, owner, 0, shuttle);
		entity.Position.SetCenterPosition(new UnityEngine.Vector3(-5f, -5f, 0f));
		Add(entity);
		return entity;
	}
}
