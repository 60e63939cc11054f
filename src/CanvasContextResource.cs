/*
 * Fills the context panel of a gold building with a comparison of this level against the next
 * level, covering either storage capacity or hourly production, and drives a bar from the two
 * values. While the building is first being constructed, the values shift so that the level being
 * built appears as the next level and the current side is left blank.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasContextResource : CanvasContextUpgrade
{
	[SerializeField] private BarSymbol resBar;
	[SerializeField] private UILabel nextLevelUnlocks;
	[SerializeField] private UILabel nextLevelValue;
	[SerializeField] private UILabel nextLevelRes;
	[SerializeField] private UILabel thisLevelUnlocks;
	[SerializeField] private UILabel thisLevelValue;
	[SerializeField] private UILabel thisLevelRes;

	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);

		int thisLevel = buildingTemplate.level;
		bool beingBuilt = entity.Building.BeingBuilt;

		PopulateUtil.Populate(thisLevelUnlocks, Lang.Tran("upgrade-lvl", "level", StringUtils.AddCommasToNumber(thisLevel), "Level [level]"));

		var nextLevel = EntityConfigUtils.FindNextLevel(buildingTemplate);

		// During construction the next level shown is the building's own level. With no next level
		// and no construction, all next-level labels are cleared.
		if (nextLevel != null || beingBuilt)
		{
			int nextLevelNumber = beingBuilt ? thisLevel : thisLevel + 1;
			PopulateUtil.Populate(nextLevelUnlocks, Lang.Tran("upgrade-lvl-unlocks", "level", StringUtils.AddCommasToNumber(nextLevelNumber),
			                                                  "Level [level] Unlocks"));
		}
		else
		{
			PopulateUtil.Populate(nextLevelUnlocks, string.Empty);
			PopulateUtil.Populate(nextLevelValue, string.Empty);
			PopulateUtil.Populate(nextLevelRes, string.Empty);
		}

		int nextLevelAmount = 0;
		int thisLevelAmount = 0;

		// A positive storage amount marks a storage building; any other value is treated as a
		// producer.
		if (buildingTemplate.resourceStorageAmount > 0)
		{
			//storage
			if (nextLevel != null)
			{
				nextLevelAmount = nextLevel.resourceStorageAmount;
				PopulateUtil.Populate(nextLevelRes, Lang.Tran("upgrade-maxgoldres", "Maximum Gold Storage"));
			}
			thisLevelAmount = buildingTemplate.resourceStorageAmount;
			PopulateUtil.Populate(thisLevelRes, Lang.Tran("upgrade-goldres", "Current Gold Storage"));
		}
		else
		{
			//production
			float bonus = 1f;
			if (ConfigUtils.Resolve(Config.Features.goldHarvestBonusPerk))
			{
				float goldMaxBonus = Session.Instance.Profile.Perks.GetModifierValue(PerkModifierType.HarvestGoldBonus, 0);
				// Example: a perk value of 0.1 gives a bonus of 1.1, so 0.5 gold per second shows
				// as (int)(0.5 * 3600 * 1.1) = 1980 per hour.
				bonus = 1 + goldMaxBonus;
			}

			if (nextLevel != null)
			{
				nextLevelAmount = (int) (nextLevel.productionResourcePerSec * 3600 * bonus);
				PopulateUtil.Populate(nextLevelRes, Lang.Tran("upgrade-nextgoldprod", "Gold Production/hour"));
			}
			thisLevelAmount = (int)(buildingTemplate.productionResourcePerSec * 3600 * bonus);
			PopulateUtil.Populate(thisLevelRes, Lang.Tran("upgrade-goldprod", "Current Production/hour"));
		}

		if (beingBuilt)
		{
			// During construction the building's own amount moves to the next-level side and the
			// current side becomes 0, which also blanks the current value below.
			nextLevelAmount = thisLevelAmount;
			thisLevelAmount = 0;
			PopulateUtil.Populate(thisLevelUnlocks, string.Empty);
			PopulateUtil.Populate(thisLevelRes, string.Empty);
		}

		PopulateUtil.Populate(thisLevelValue, thisLevelAmount > 0 ? StringUtils.AddCommasToNumber(thisLevelAmount) : string.Empty);

		// The bar fills to thisLevelAmount out of nextLevelAmount. When the next amount is lower,
		// as at max level where it stays 0, the bar is shown full at the current amount.
		if (nextLevelAmount >= thisLevelAmount)
		{
			PopulateUtil.Populate(nextLevelValue, nextLevelAmount);

			if (resBar)
			{
				resBar.SetValue(thisLevelAmount, nextLevelAmount);
			}
		}
		else
		{
			if (resBar)
			{
				resBar.SetValue(thisLevelAmount, thisLevelAmount);
			}
		}
	}
}
