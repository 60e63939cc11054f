/*
 * Shows a troop portrait and an XP bar that eases from the pre-battle XP up to the profile's
 * current effective XP. Setup sets the start value as the effective XP minus the XP earned, or
 * shows a max or needs-upgrade label instead. Update closes part of the gap each frame and
 * UpdateProgress writes the bar and the label.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class TroopXpGain : MonoBehaviour {
	[SerializeField]
	private PortraitPanelSymbol portrait;
	
	[SerializeField]
	private UIProgressBar xpProgress;
	
	[SerializeField]
	private UILabel xpLabel;
	
	private TroopTemplate nextTroopTemplate;
	private int xpCurrent;
	private int xpTarget;
	
	[SerializeField]
	private float increaseLerp = 0.2f;

	public void Setup(TroopExperienceEarnedTO troop) {
		var starting = Config.Shared.GetTroopById(troop.troopId);
		if (portrait) {
			portrait.SetTemplate(starting, false);
		}
		
		nextTroopTemplate = TroopUtils.GetNextLevel(starting);
		// In both capped branches the bar is shown full and Update never animates, since it
		// requires a next level with no troopStage.
		if (nextTroopTemplate == null) {
			PopulateUtil.Populate(xpLabel, Lang.Tran("troopxp-max", "MAX"));
			if (xpProgress) {
				xpProgress.value = 1f;
			}
		} else if (nextTroopTemplate.troopStage != null) {
			PopulateUtil.Populate(xpLabel, Lang.Tran("troopxp-needsupgrade", "NEED UPGRADE"));
			if (xpProgress) {
				xpProgress.value = 1f;
			}
		} else {
			var troops = Session.Instance.Profile.Troops;
			var troopCurrent = troops.GetTroopLevelByUpgradePathId(starting.troopUpgradePath_id);
			xpTarget = TroopUtils.GetEffectiveXp(troopCurrent);
			// E.g. effective XP 700 after earning 300 starts the bar at 400.
			xpCurrent = xpTarget - troop.xpEarned;
			UpdateProgress();
		}
	}
	
	private void Update() {
		if (nextTroopTemplate != null && nextTroopTemplate.troopStage == null && nextTroopTemplate.xpRequired > 0 && xpCurrent != xpTarget) {
			int change = xpTarget - xpCurrent;
			// Moves a fifth of the gap by default, e.g. a gap of 300 moves 60; when rounding gives
			// 0, as for a gap of 1 or 2, the whole gap is taken so it lands exactly on target.
			int smoothing = Mathf.RoundToInt(change * increaseLerp);
			if (smoothing != 0) {
				change = smoothing;
			}
			xpCurrent += change;
			UpdateProgress();
		}
	}
	
	private void UpdateProgress() {
		if (xpProgress) {
			xpProgress.value = nextTroopTemplate.xpRequired <= 0 ? 1f : (float)xpCurrent / (float)nextTroopTemplate.xpRequired;
		}
		if (xpLabel) {
			PopulateUtil.Populate(xpLabel,
				Lang.Tran("xp-number-of-number", new Dictionary<string, string>() {
					{ "Numerator", StringUtils.AddCommasToNumber(xpCurrent) },
					{ "Denominator", StringUtils.AddCommasToNumber(nextTroopTemplate.xpRequired) }},
					"XP: [Numerator] / [Denominator]"));
		}
	}
	
}
