/*
 * One panel of the post-battle XP display. SetTroopTemplate fills the name, level, stars and power
 * of a troop, and SetNextLevel the level it is heading for. SetBaseXP sets the bar's primary
 * value, while SetNewXP sets both the primary and secondary fractions and the "XP: n / m" label.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class XPPanel : MonoBehaviour {
	
	[SerializeField]
	private UILabel nameLabel;
	
	[SerializeField]
	private TroopStarComponent stars;

	[SerializeField]
	private UILabel nextLevel;

	[SerializeField]
	private UILabel currentLevel;
	
	[SerializeField]
	private UILabel xpLabel;
	
	[SerializeField]
	private BarSymbol progressBar;
	
	[SerializeField]
	private UILabel powerLevel;

	public void SetTroopTemplate(TroopTemplate troopTemplate) {
		if (nameLabel != null) {
			nameLabel.text = EntityConfigUtils.GetName(troopTemplate);
		}
		if (currentLevel != null) {
			currentLevel.text = troopTemplate.level.ToString();
		}
		if (stars != null) {
			stars.SetTroop(troopTemplate);
		}
		// Power is computed with the profile's technique level for this template.
		var techniqueLevel = Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(troopTemplate);
		if (powerLevel != null) {
			powerLevel.text = Lang.Tran("power-n-short", "Power", TroopUtils.GetTroopPower(troopTemplate, techniqueLevel).ToString(), "Pwr [Power]");
		}
	}

	public void SetNextLevel(int level) {
		if (nextLevel != null) {
			nextLevel.text = level.ToString();
		}
	}
	
	public void SetBaseXP(float baseValue) {
		if (progressBar != null) {
			progressBar.SetValue(baseValue);
		}
	}
	
	public void SetNewXP(float newValue, float newRequired, float? max = null) {
    	if (progressBar != null) {
    		// Fraction of the cost, with a zero cost giving 0 instead of dividing by zero; e.g.
    		// 250 of 1000 gives 0.25.
    		float value = newRequired > 0 ? (float)newValue / newRequired : 0;
			progressBar.SetValue(value);
    		if (max != null) {
    			// The secondary value marks the projected end of the fill, e.g. max 900 of 1000
    			// gives 0.9.
    			float secondaryValue = max > 0 ? (float)max / newRequired : 0;
    			progressBar.SetSecondaryValue(secondaryValue);
    		}
    	}
    	
    	PopulateUtil.Populate(xpLabel, 
			Lang.Tran("xp-number-of-number", new Dictionary<string, string>() {
    				{ "Numerator", StringUtils.AddCommasToNumber(newValue, 0) },
    				{ "Denominator", StringUtils.AddCommasToNumber(newRequired, 0) }},
    			"XP: [Numerator] / [Denominator]"));
	}
}
