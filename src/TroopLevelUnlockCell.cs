/*
 * Shows a troop portrait in an unlock list. The portrait is greyed out when the player has no
 * level record for the troop's upgrade path or that record is locked, and an unlocked marker
 * follows only the caller's flag.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class TroopLevelUnlockCell : MonoBehaviour
{
	[SerializeField] PortraitPanelSymbol portrait = null;
	[SerializeField] GameObject unlockedGo = null;

	public void Populate(TroopTemplate troop, bool unlocked)
	{
		if (portrait)
		{
			if (portrait.ScalingSprite)
                portrait.ScalingSprite.Center = new Rect(0.1f, 0, 0.8f, 0.8f);

			portrait.SetTemplate(troop, false);

			PlayerTroops playerTroops = Session.Instance.Profile.Troops;
			TroopLevelTO playerTroop = playerTroops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
			if (portrait.ScalingSprite && (playerTroop == null || TroopUtils.IsLocked(playerTroop))) {
                UIUtils.Grayscale(portrait.ScalingSprite);
            }
		}

		GameObjectUtils.SetActiveIfExists(unlockedGo, unlocked);
	}
}
