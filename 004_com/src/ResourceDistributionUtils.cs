using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Spreads resources over a world's storage buildings.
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
}
