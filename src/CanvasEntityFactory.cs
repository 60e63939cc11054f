/*
 * Extends battle entity setup for the canvas world. After the base components, it adds harvesting
 * to producing buildings and a blacksmith or space-bridge component by building type. It also
 * replaces troop navigation, keeps shuttle buildings, and by default saves only buildings into
 * layouts.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class CanvasEntityFactory : BattleEntityFactory
{
	public CanvasEntityFactory()
	{
	}

	public override void SetupEntity(TileEntity entity, ShuttleTemplate shuttle = null)
	{
		base.SetupEntity(entity, shuttle);

		if (entity.Template is BuildingTemplate)
		{
			BuildingTemplate template = entity.TemplateAsBuilding;

			if (template.productionResourcePerSec > 0.0f)
			{
				entity.AddComponent(new ResourceHarvestEntity());
			}

			if (template.type == BuildingType.TroopUpgrade)
			{
				entity.AddComponent(new EntityBlacksmith());
			}
			else if (template.type == BuildingType.SpaceBridge)
			{
				entity.AddComponent(new SpaceBridgeEntity());
			}
		}
	}

	/// <summary>
	/// Unlike the base class, a shuttle gets navigation but no troop deployer here. A troop with no
	/// upgrade path, or one whose id is "none", uses drone navigation whatever its speed.
	/// </summary>
	protected override void AddTroopNav(TileEntity entity, ShuttleTemplate shuttle)
	{
		if (shuttle != null)
		{
			ShuttleNavigation nav = new ShuttleNavigation();
			entity.AddComponent(nav);
			nav.SetShuttle(shuttle);
			entity.ShuttleTemplate = shuttle;
		}
		else if (entity.TemplateAsTroop.troopUpgradePath == null || entity.TemplateAsTroop.troopUpgradePath.id.Equals("none"))
		{
			entity.AddComponent(new DroneNav());
		}
		else
		{
			entity.AddComponent(new CanvasTroopNav());
			entity.AddComponent(new EntityCanvasChangeForm());
		}
	}

	protected override bool ShouldIgnoreBuilding(BuildingTemplate template)
	{
		return false;
	}

	/// <summary>
	/// Not virtual, so it hides the base method and takes effect only through the PopulateLayoutTO
	/// override below.
	/// </summary>
	public bool ShouldIncludeEntityInLayoutTO(TileEntity entity)
	{
		return entity.Template is BuildingTemplate;
	}

	public override VillageLayout PopulateLayoutTO(Func<TileEntity, bool> includePredicate = null)
	{
		// A predicate passed by the caller wins; otherwise troops are left out of the saved
		// layout.
		return base.PopulateLayoutTO(includePredicate ?? ShouldIncludeEntityInLayoutTO);
	}
}
