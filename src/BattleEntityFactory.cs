/*
 * Attaches battle components to a new entity according to its template kind. Buildings get
 * components chosen from template fields, troops get navigation plus optional entrance and
 * form-change components, and projectiles get a projectile component. Troop navigation is a
 * shuttle setup when a shuttle template is passed, otherwise flyer or ground navigation chosen by
 * flight height. Shuttle buildings are skipped when a layout is loaded.
 */
using System;
using com.torvinex.wolf.config;

public class BattleEntityFactory : EntityFactory
{
	public BattleEntityFactory()
	{
	}

	public override void SetupEntity(TileEntity entity, ShuttleTemplate shuttle = null)
	{
		// Auto-casting is turned off for every entity in a peaceful setup.
		entity.Abilities.CanAutoCast = !Setup.IsPeaceful;

		if (entity.Template is BuildingTemplate)
		{
			BuildingTemplate template = entity.TemplateAsBuilding;

			entity.AddComponent(new EntityBuilding());
			if (template.mana > 0)
			{
				entity.AddComponent(new ManaStorage(template.mana));
			}
			if (template.charges.Length > 0)
			{
				entity.AddComponent(new EntityBuildingCharges());
			}

			// Only wall-tagged buildings wider than one tile get the large-wall component.
			if (ArrayUtils.Contains(template.GetTags(), "wall") && template.width > 1)
			{
				entity.AddComponent(new EntityLargeWall());
			}

			// Exactly one navigation component is added: buildings with abilities get defensive
			// navigation, the rest get plain navigation.
			if (entity.GetAbilities().Length > 0)
			{
				entity.AddComponent(new EntityNavBuildingDefence());
			}
			else
			{
				entity.AddComponent(new EntityNavigation());
			}

			if (template.resourceStorageAmount > 0)
			{
				entity.AddComponent(new EntityResourceStorage());
			}

			if (template.productionResourcePerSec > 0.0f)
			{
				entity.AddComponent(new ProductionEntity());
			}
			if (template.providesBuilder > 0)
			{
				entity.AddComponent(new DronePadEntity());
			}

			if (template.ObscuresPathFinding())
			{
				// A range of zero or less means no obstacle component, so paths are not recomputed
				// around this building.
				int range = GameFeatures.Instance.Battle_WallRepathfindRange;
				if (range > 0)
				{
					entity.AddComponent(new EntityNavObstacle(range));
				}
			}

			if (template.GetBuildingType() == BuildingType.TroopOutpost)
			{
				entity.AddComponent(new TroopAssignableBuilding());
			}
			entity.AddComponent(new EntitySelectable());
		}

		if (entity.Template is TroopTemplate)
		{
			AddTroopNav(entity, shuttle);
			if (entity.TemplateAsTroop.GetEntrance() != null)
			{
				entity.AddComponent(new EntityEntrance());
			}
			if (entity.TemplateAsTroop.GetTechnique() != null)
			{
				entity.AddComponent(new EntityCanvasChangeForm());
			}
		}
		else if (entity.Template is ProjectileTemplate)
		{
			entity.AddComponent(new EntityProjectile());
		}
	}

	protected virtual void AddTroopNav(TileEntity entity, ShuttleTemplate shuttle)
	{
		// Both shuttle components are added first and then given the shuttle, and the entity keeps
		// the shuttle template for later lookups.
		if (shuttle != null)
		{
			ShuttleNavigation nav = new ShuttleNavigation();
			entity.AddComponent(nav);
			nav.SetShuttle(shuttle);
			ShuttleTroopDeployer troopDeployer = new ShuttleTroopDeployer();
			entity.AddComponent(troopDeployer);
			troopDeployer.SetShuttle(shuttle);
			entity.ShuttleTemplate = shuttle;
		}
		else if (entity.Template.GetSpeed() > 0)
		{
			TroopTemplate template = entity.TemplateAsTroop;
			if (template.GetFlightHeight() > 0)
			{
				entity.AddComponent(new EntityFlyerNavigation());
			}
			else
			{
				entity.AddComponent(new RobotNav());
			}
		}
	}

	protected override bool ShouldIgnoreBuilding(BuildingTemplate template)
	{
		// PopulateFromLayoutTO calls this, so shuttle buildings stored in a layout are not created
		// in battle.
		return template.GetBuildingType() == BuildingType.Shuttle;
	}
}
