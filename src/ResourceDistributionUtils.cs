using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Spreads resources over a world's storage buildings, says what a battle raided of them, and
/// what experience a battle's destruction is worth.
/// </summary>
public static class ResourceDistributionUtils
{
	/// <summary>
	/// Spreads amount of type over the defender's standing storages of that type, each getting a
	/// share by its capacity and none more than it holds; what does not fit goes to the last one.
	/// Storages of other types keep nothing of it.
	/// </summary>
	public static void Distribute(TileWorld world, ResourceType type, int amount)
	{
		List<EntityResourceStorage> storages = new List<EntityResourceStorage>();
		int totalCapacity = 0;
		foreach (TileEntity entity in world.Entities.Entities)
		{
			EntityResourceStorage storage = entity.IsRemoved ? null : entity.FindComponent<EntityResourceStorage>();
			if (storage == null || entity.Owner != world.DefensiveOwner)
			{
				continue;
			}
			if (entity.TemplateAsBuilding.resourceStorageType == type)
			{
				storages.Add(storage);
				totalCapacity += entity.TemplateAsBuilding.resourceStorageAmount;
			}
			else
			{
				storage.Resources.Set(type, 0);
			}
		}
		int left = amount;
		for (int i = 0; i < storages.Count; i++)
		{
			int capacity = storages[i].Entity.TemplateAsBuilding.resourceStorageAmount;
			int share = i == storages.Count - 1 || totalCapacity <= 0
				? left
				: System.Math.Min(capacity, (int)((long)amount * capacity / totalCapacity));
			storages[i].Resources.Set(type, share);
			left -= share;
		}
	}

	/// <summary>
	/// What a battle may raid of one resource in a layout: the amount is spread over the storages
	/// of that resource by their capacity (the last takes what is left); with no such storage it is
	/// shared evenly by the mines, and with neither the castle holds it all.
	/// </summary>
	public static RaidableTO CreateDistributedRaidable(VillageLayout layout, ResourceType type, int amount)
	{
		RaidableTO raidable = new RaidableTO();
		if (layout == null || layout.entities == null || amount <= 0)
		{
			return raidable;
		}
		List<KeyValuePair<LayoutEntity, BuildingTemplate>> buildings = new List<KeyValuePair<LayoutEntity, BuildingTemplate>>();
		foreach (LayoutEntity entity in layout.entities)
		{
			BuildingTemplate template = entity != null && entity.type == LayoutEntityType.Building ? Config.Shared.GetBuildingById(entity.entityId) : null;
			if (template != null)
			{
				buildings.Add(new KeyValuePair<LayoutEntity, BuildingTemplate>(entity, template));
			}
		}

		var storages = buildings.Where(b => b.Value.resourceStorageType == type && b.Value.resourceStorageAmount > 0).ToList();
		if (storages.Count > 0)
		{
			int totalCapacity = storages.Sum(b => b.Value.resourceStorageAmount);
			int left = amount;
			for (int i = 0; i < storages.Count; i++)
			{
				int share = i == storages.Count - 1 ? left : (int)((long)amount * storages[i].Value.resourceStorageAmount / totalCapacity);
				left -= share;
				AddRaidable(raidable, storages[i].Key, RaidableBuildingTO.RaidableBuildingType.Storage, type, share);
			}
			return raidable;
		}

		var mines = buildings.Where(b => b.Value.type == BuildingType.Mine).ToList();
		if (mines.Count > 0)
		{
			int left = amount;
			for (int i = 0; i < mines.Count; i++)
			{
				int share = i == mines.Count - 1 ? left : amount / mines.Count;
				left -= share;
				AddRaidable(raidable, mines[i].Key, RaidableBuildingTO.RaidableBuildingType.Mine, type, share);
			}
			return raidable;
		}

		var castle = buildings.FirstOrDefault(b => b.Value.type == BuildingType.Castle);
		if (castle.Key != null)
		{
			AddRaidable(raidable, castle.Key, RaidableBuildingTO.RaidableBuildingType.Storage, type, amount);
		}
		return raidable;
	}

	private static void AddRaidable(RaidableTO raidable, LayoutEntity entity, RaidableBuildingTO.RaidableBuildingType kind, ResourceType type, int amount)
	{
		if (amount <= 0)
		{
			return;
		}
		ArrayUtils.AddToArray(ref raidable.buildings, new RaidableBuildingTO
		{
			buildingId = (int)entity.id,
			type = kind,
			resource = new[] { new Resource { type = type, amount = amount } },
		});
	}

	/// <summary>
	/// What a battle raided: for each raidable building, how much of each resource it no longer
	/// holds.
	/// </summary>
	public static RaidableTO CreateRaided(RaidableTO raidable, TileWorld world)
	{
		RaidableTO raided = new RaidableTO();
		foreach (RaidableBuildingTO building in raidable.buildings)
		{
			if (building == null)
			{
				continue;
			}
			TileEntity entity = world.Entities.Entities.Find(e => e.Id == building.buildingId);
			EntityResourceStorage storage = entity != null ? entity.FindComponent<EntityResourceStorage>() : null;
			List<Resource> taken = new List<Resource>();
			foreach (Resource resource in building.resource)
			{
				int left = storage != null ? storage.Resources.Get(resource.type) : resource.amount;
				int amount = Mathf.Max(0, resource.amount - left);
				if (amount > 0)
				{
					taken.Add(new Resource { type = resource.type, amount = amount });
				}
			}
			if (taken.Count > 0)
			{
				ArrayUtils.AddToArray(ref raided.buildings, new RaidableBuildingTO { buildingId = building.buildingId, type = building.type, resource = taken.ToArray() });
			}
		}
		return raided;
	}

	/// <summary>
	/// Experience a battle's destruction gives the attacking troops together: the battle config's
	/// destruction XP times the share of the defence destroyed.
	/// </summary>
	public static int CalculateDestructionXP(TileWorld world)
	{
		BattleDirector director = world != null ? world.BattleDirector : null;
		if (director == null || director.DestructionAvaviable <= 0)
		{
			return 0;
		}
		float share = Mathf.Clamp01(director.DestructionDone / (float)director.DestructionAvaviable);
		return Mathf.FloorToInt(Config.WorldConfig.destructionXp * share);
	}
}
