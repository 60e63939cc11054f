using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// What every kind of entity template (building, troop, projectile) has in common, read the same
/// way whatever the kind: names, tags, size, prefab and movement. Each is also an extension on the
/// template.
/// </summary>
public static class EntityTemplateCommonUtils
{
	/// <summary>
	/// The name key of the entity: its upgrade path's name, or a projectile's id.
	/// </summary>
	public static string GetName(this EntityTemplate template)
	{
		BuildingTemplate building = template as BuildingTemplate;
		if (building != null)
		{
			return building.buildingUpgradePath != null ? building.buildingUpgradePath.name : building.id;
		}
		TroopTemplate troop = template as TroopTemplate;
		if (troop != null)
		{
			return troop.troopUpgradePath != null ? troop.troopUpgradePath.name : troop.id;
		}
		ProjectileTemplate projectile = template as ProjectileTemplate;
		return projectile != null ? projectile.id : string.Empty;
	}

	/// <summary>
	/// The description key: a building's upgrade path description, a troop's identity description.
	/// </summary>
	public static string GetDescription(this EntityTemplate template)
	{
		BuildingTemplate building = template as BuildingTemplate;
		if (building != null)
		{
			return building.buildingUpgradePath != null ? building.buildingUpgradePath.description : string.Empty;
		}
		TroopTemplate troop = template as TroopTemplate;
		if (troop != null && troop.troopUpgradePath != null && troop.troopUpgradePath.troopIdentity != null)
		{
			return troop.troopUpgradePath.troopIdentity.description;
		}
		return string.Empty;
	}

	public static string[] GetTags(this EntityTemplate template)
	{
		BuildingTemplate building = template as BuildingTemplate;
		if (building != null && building.tags != null)
		{
			return building.tags;
		}
		TroopTemplate troop = template as TroopTemplate;
		if (troop != null && troop.tags != null)
		{
			return troop.tags;
		}
		return new string[0];
	}

	/// <summary>
	/// Half the footprint of a building along its longer side, a troop's own radius, in tiles.
	/// </summary>
	public static float GetPhysicalRadius(this EntityTemplate template)
	{
		BuildingTemplate building = template as BuildingTemplate;
		if (building != null)
		{
			return Mathf.Max(1, Mathf.Max(building.width, building.height)) * 0.5f;
		}
		TroopTemplate troop = template as TroopTemplate;
		return troop != null ? troop.physicalRadius : 0f;
	}

	/// <summary>
	/// Tiles per second an entity moves on its own; buildings do not move.
	/// </summary>
	public static float GetSpeed(this EntityTemplate template)
	{
		TroopTemplate troop = template as TroopTemplate;
		if (troop != null)
		{
			return TroopUtils.GetSpeed(troop);
		}
		ProjectileTemplate projectile = template as ProjectileTemplate;
		return projectile != null ? projectile.speed : 0f;
	}

	/// <summary>
	/// Height a flying troop or a projectile keeps above the ground; 0 for walkers and buildings.
	/// </summary>
	public static float GetFlightHeight(this EntityTemplate template)
	{
		TroopTemplate troop = template as TroopTemplate;
		if (troop != null)
		{
			return TroopUtils.GetFlightHeight(troop);
		}
		ProjectileTemplate projectile = template as ProjectileTemplate;
		return projectile != null ? projectile.flightHeight : 0f;
	}

	/// <summary>
	/// Height above the ground that projectiles aim at, and that close-up cameras look at: the
	/// template's own setting, else a troop's body centre (its flight height plus its radius) or
	/// half a building's footprint.
	/// </summary>
	public static float GetProjectileTargetHeight(this EntityTemplate template)
	{
		TroopTemplate troop = template as TroopTemplate;
		if (troop != null)
		{
			return troop.projectileTargetHeight > 0f ? troop.projectileTargetHeight : troop.flightHeight + troop.physicalRadius;
		}
		BuildingTemplate building = template as BuildingTemplate;
		if (building != null)
		{
			return building.projectileTargetHeight > 0f ? building.projectileTargetHeight : GetPhysicalRadius(building);
		}
		return 0f;
	}

	/// <summary>
	/// The entrance a troop makes when it is deployed, or null when it just lands.
	/// </summary>
	public static EntranceTemplate GetEntrance(this EntityTemplate template)
	{
		return TroopUtils.GetEntrance(template as TroopTemplate);
	}

	/// <summary>
	/// The class of a troop, through its identity; null for other entities.
	/// </summary>
	public static TroopClass GetTroopClass(this EntityTemplate template)
	{
		return TroopUtils.GetTroopClass(template as TroopTemplate);
	}

	/// <summary>
	/// The prefab of the entity for the player's faction.
	/// </summary>
	public static UnityAsset GetPrefab(EntityTemplate template)
	{
		return GetPrefab(template, Session.HasProfile && Session.Instance.Profile.Faction != null ? Session.Instance.Profile.Faction.Faction : null);
	}

	/// <summary>
	/// The prefab of the entity for a faction: the entry for that faction, else the entry for no
	/// faction. A projectile has one prefab for all.
	/// </summary>
	public static UnityAsset GetPrefab(EntityTemplate template, FactionConfig faction)
	{
		BuildingTemplate building = template as BuildingTemplate;
		if (building != null)
		{
			return FactionUtils.Resolve(building.factionPrefab, faction);
		}
		TroopTemplate troop = template as TroopTemplate;
		if (troop != null)
		{
			return FactionUtils.Resolve(troop.factionPrefab, faction);
		}
		ProjectileTemplate projectile = template as ProjectileTemplate;
		return projectile != null ? projectile.prefab : null;
	}

	/// <summary>
	/// Looks an asset up in the config in use and, when that has none, in the config baked into
	/// the build.
	/// </summary>
	public static UnityAsset GetUnityAssetWithFallback(Func<GameConfig, UnityAsset> lookup)
	{
		UnityAsset asset = lookup(Config.Shared);
		if (asset == null && Config.SharedBaked != null && Config.SharedBaked != Config.Shared)
		{
			asset = lookup(Config.SharedBaked);
		}
		return asset;
	}
}
