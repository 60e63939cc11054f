using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// A player in a world, held by that player's own entity. It keeps count of what the player owns
/// and tells listeners when owned entities come and go, when buildings start and finish work, and
/// when resources are gained or storage caps change.
/// </summary>
public class EntityOwner : EntityComponent
{
	public readonly WorldPlayerInfo PlayerInfo;
	private readonly List<TileEntity> owned = new List<TileEntity>();

	public event Action<TileEntity> OwnedEntityAdded;
	public event Action<TileEntity> OwnedEntityRemoved;
	public event Action<EntityBuilding> OwnedBuildingStartUpgrade;
	public event Action<EntityBuilding> OwnedBuildingFinished;
	public event Action<TroopAssignableBuilding> OutpostUpdated;
	public event Action<ResourceType, int> ResourceGained;
	public event Action StorageCapChanged;

	public EntityOwner(WorldPlayerInfo playerInfo)
	{
		PlayerInfo = playerInfo;
	}

	public FactionConfig Faction
	{
		get { return PlayerInfo != null && PlayerInfo.Faction != null ? PlayerInfo.Faction.Faction : null; }
	}

	public List<TileEntity> OwnedEntities
	{
		get { return owned; }
	}

	/// <summary>
	/// The player's castle, or null when it has none (or it is gone).
	/// </summary>
	public TileEntity Castle
	{
		get
		{
			for (int i = 0; i < owned.Count; i++)
			{
				TileEntity e = owned[i];
				if (!e.IsRemoved && e.TemplateAsBuilding != null && e.TemplateAsBuilding.type == BuildingType.Castle)
				{
					return e;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Level of the player's castle; 0 when it has none.
	/// </summary>
	public int CastleLevel
	{
		get
		{
			TileEntity castle = Castle;
			return castle != null ? castle.TemplateAsBuilding.level : 0;
		}
	}

	/// <summary>
	/// The player's workshop, where troops are upgraded; null when it has none.
	/// </summary>
	public TileEntity Workshop
	{
		get
		{
			for (int i = 0; i < owned.Count; i++)
			{
				TileEntity e = owned[i];
				if (!e.IsRemoved && e.TemplateAsBuilding != null && e.TemplateAsBuilding.type == BuildingType.TroopUpgrade)
				{
					return e;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Troops of this player still in the fight.
	/// </summary>
	public int TroopCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < owned.Count; i++)
			{
				if (!owned[i].IsRemoved && owned[i].TemplateAsTroop != null && owned[i].Status.Alive && owned[i].ShuttleTemplate == null)
				{
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Mana held by the player's standing buildings.
	/// </summary>
	public int BuildingsMana
	{
		get
		{
			int mana = 0;
			for (int i = 0; i < owned.Count; i++)
			{
				if (!owned[i].IsRemoved)
				{
					ManaStorage storage = owned[i].FindComponent<ManaStorage>();
					if (storage != null)
					{
						mana += storage.Mana;
					}
				}
			}
			return mana;
		}
	}

	/// <summary>
	/// Builders the player's buildings provide, and those busy on construction work.
	/// </summary>
	public int NumBuilders
	{
		get
		{
			int count = 0;
			for (int i = 0; i < owned.Count; i++)
			{
				EntityBuilding b = owned[i].Building;
				if (b != null && !owned[i].IsRemoved && !b.BeingBuilt)
				{
					count += b.TemplateAsBuilding.providesBuilder;
				}
			}
			return count;
		}
	}

	public int NumBuildersInUse
	{
		get
		{
			int count = 0;
			for (int i = 0; i < owned.Count; i++)
			{
				EntityBuilding b = owned[i].Building;
				if (b != null && !owned[i].IsRemoved && b.WorkInProgress)
				{
					count += Math.Max(1, b.WorkTemplate.requiresBuilder);
				}
			}
			return count;
		}
	}

	public string GetName()
	{
		return PlayerInfo != null ? PlayerInfo.Name : string.Empty;
	}

	/// <summary>
	/// True when this is the signed-in player.
	/// </summary>
	public bool IsUserPlayer()
	{
		return PlayerInfo != null && Session.HasProfile && PlayerInfo.Clide == Session.Instance.Profile.Clide;
	}

	/// <summary>
	/// Entities of any other player are enemies; the world's own entities (no owner) are not.
	/// </summary>
	public bool IsEnemy(TileEntity entity)
	{
		if (entity == null)
		{
			return false;
		}
		EntityOwner other = entity.AssumedOwner;
		return other != null && other != this;
	}

	public void AddOwned(TileEntity entity)
	{
		if (!owned.Contains(entity))
		{
			owned.Add(entity);
			if (OwnedEntityAdded != null)
			{
				OwnedEntityAdded(entity);
			}
			if (entity.TemplateAsBuilding != null && entity.TemplateAsBuilding.resourceStorageAmount > 0)
			{
				NotifyStorageCapChanged();
			}
		}
	}

	public void RemoveOwned(TileEntity entity)
	{
		if (owned.Remove(entity))
		{
			if (OwnedEntityRemoved != null)
			{
				OwnedEntityRemoved(entity);
			}
			if (entity.TemplateAsBuilding != null && entity.TemplateAsBuilding.resourceStorageAmount > 0)
			{
				NotifyStorageCapChanged();
			}
		}
	}

	/// <summary>
	/// How much of type the player's standing storages can hold.
	/// </summary>
	public int GetStorageCap(ResourceType type)
	{
		int cap = 0;
		for (int i = 0; i < owned.Count; i++)
		{
			BuildingTemplate t = owned[i].TemplateAsBuilding;
			if (t != null && !owned[i].IsRemoved && t.resourceStorageType == type && !(owned[i].Building != null && owned[i].Building.BeingBuilt))
			{
				cap += t.resourceStorageAmount;
			}
		}
		return cap;
	}

	public void GainResource(ResourceType type, int amount)
	{
		if (ResourceGained != null)
		{
			ResourceGained(type, amount);
		}
	}

	public void NotifyStorageCapChanged()
	{
		if (StorageCapChanged != null)
		{
			StorageCapChanged();
		}
	}

	public void NotifyBuildingStartUpgrade(EntityBuilding building)
	{
		if (OwnedBuildingStartUpgrade != null)
		{
			OwnedBuildingStartUpgrade(building);
		}
	}

	public void NotifyBuildingFinished(EntityBuilding building)
	{
		if (OwnedBuildingFinished != null)
		{
			OwnedBuildingFinished(building);
		}
		if (building.TemplateAsBuilding.resourceStorageAmount > 0)
		{
			NotifyStorageCapChanged();
		}
	}

	public void NotifyOutpostUpdated(TroopAssignableBuilding building)
	{
		if (OutpostUpdated != null)
		{
			OutpostUpdated(building);
		}
	}

	public override string ToString()
	{
		return "[Owner " + (PlayerInfo != null ? PlayerInfo.Index + " " + PlayerInfo.Name : "?") + "]";
	}
}
