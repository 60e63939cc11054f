/*
 * Shows the panel of a building that provides shuttles, with its total capacity: the sum of
 * numSlots over its shuttle templates, so two shuttles of 5 slots show 10, and null entries count
 * as nothing. The change button opens the troop selector.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasCtxShuttle : CanvasContextBase
{
	public UILabel capacityLabel;

	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);

		if(capacityLabel != null)
		{
			int count = 0;
			if(entity != null && entity.TemplateAsBuilding != null)
			{
				var shuttleTemplates = entity.TemplateAsBuilding.providesShuttles;
				if(shuttleTemplates != null)
				{
					foreach(var shuttleTemplate in shuttleTemplates)
					{
						if(shuttleTemplate != null)
						{
							count += shuttleTemplate.numSlots;
						}
					}
				}
			}
			capacityLabel.text = Lang.Tran("shuttle-ctx-capacity", new Dictionary<string, string>() {{"count", string.Empty + count}}, "Holds [count] Transformers");
		}
	}

	public void ChangeClicked()
	{
		BattleSetupTroopSelector.Show(null, null, null, 0);
	}
}
