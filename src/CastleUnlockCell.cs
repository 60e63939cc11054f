/*
 * Fills one row of the castle-upgrade unlock list from a building unlock: an added-count label, a
 * new tag, a level label and the building portrait.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastleUnlockCell : MonoBehaviour
{
	[SerializeField] UILabel extraCount = null;
	[SerializeField] UILabel newLevel = null;
	[SerializeField] GameObject newTag = null;
	[SerializeField] PortraitPanelSymbol portrait = null;

	public void Populate(BuildingCastleUnlock unlock)
	{
		// A count of zero or less leaves the label empty; a positive count is formatted by
		// AddCommasToNumber and prefixed with a plus sign.
		PopulateUtil.Populate(extraCount, unlock.AddCount <= 0 ? "" : "+"+StringUtils.AddCommasToNumber(unlock.AddCount));
		if (newTag)
		{
			newTag.SetActive(unlock.IsNew);
		}

		GameObjectUtils.SetActiveIfExists(newLevel, unlock.ChangedLevel);

		if (portrait)
		{
			if (portrait.ScalingSprite)
			{
				portrait.ScalingSprite.Center = new Rect(0.1f, 0, 0.8f, 0.8f);
			}
			portrait.SetTemplate(unlock.template, 1, true, false);
		}
		
		if (newLevel != null && unlock.template != null)
		{
			// The level label's visibility follows ChangedLevel, but its text is set whenever a
			// template exists.
			newLevel.text = Lang.Tran("castle-unlock-building-level", new Dictionary<string, string>() { { "level", "" + unlock.template.level } }, "Level [level]");
		}
	}
}
