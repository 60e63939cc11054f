/*
 * Upgrade dialog for producing buildings. It counts a headline number up from the previous level's
 * value to the new one when the animation reaches marker 1. Troop-upgrade buildings also get
 * workshop texts that name a faction other than the player's.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class UpgradedProductionDialog : UpgradedBuildingDialog
{
    public UILabel TopLabel;
    public UILabel BottomLabel;

    protected override void StartPopulation()
    {
        base.StartPopulation();
        UpdatedValue = GetValue(previousTemplate);

        // change unity text
        if (thisTemplate != null && thisTemplate.type == BuildingType.TroopUpgrade)
        {
            if (TopLabel != null)
            {
                TopLabel.text = Lang.Tran("workshop-building-upgrade-top", "MAXIMUM WEAPON LEVEL");
            }

            if (BottomLabel != null)
            {
                PlayerFaction playerFaction = Session.Instance.Profile.Faction;
                FactionConfig otherFaction = null;
                foreach (FactionConfig config in Config.Shared.factionConfigs)
                {
                    // If several factions differ from the player's, the last one in the config
                    // list wins; if none does, the faction name is empty.
                    if (config != playerFaction.Faction)
                    {
                        otherFaction = config;
                    }
                }

                BottomLabel.text = Lang.Tran("workshop-building-upgrade-bottom", new Dictionary<string, string>() { { "faction", otherFaction == null ? "" : Lang.Tran(otherFaction.name) } }, "Maximum Weapon level increased! Increase a [faction]'s weapon to increase their maximum level cap and make them more effective in battle!");
            }
        }
    }

    private int GetValue(BuildingTemplate buildingTemplate)
    {
        // Troop-upgrade buildings show level times 10, so level 4 gives 40. Other buildings show
        // hourly production truncated to an int, so 0.25 per second gives 900. A missing template
        // gives 0.
        return buildingTemplate != null ? (buildingTemplate.type == BuildingType.TroopUpgrade ? buildingTemplate.level * 10 : (int)(buildingTemplate.productionResourcePerSec * 3600f)) : 0;
    }

	public override void OnAnimationMarker(int markIndex)
    {
		base.OnAnimationMarker(markIndex);
        if (markIndex == 1)
        {
            AnimateUpdatedValue(GetValue(thisTemplate));
        }
    }
}
