/*
 * Shows the duplicate-troop message and the spark it was converted to, both read from the reward's
 * upgrade path, and runs one stored callback when OnClick is invoked.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class SpaceBridgeSparkOverlay : MonoBehaviour
{
	[SerializeField]
	UILabel potentialTroopLabel;
	[SerializeField]
	UILabel sparkGainedLabel;
	
	Action clickCallback;
	
	public void SetUp(TroopUnlockReward reward, Action callback)
	{
		// Clearing the callback first means repeated SetUp calls replace it instead of stacking
		// handlers.
		this.clickCallback = null;
		if(callback != null)
		{
			this.clickCallback += callback;
		}
		
		var upgradePath = Config.Shared.GetTroopUpgradePathById(reward.troopUpgradePath_id);
		
		if(this.potentialTroopLabel != null && upgradePath != null)
		{
			// If the path has no identity, an empty name is passed in for the troop.
			this.potentialTroopLabel.text = Lang.Tran(
				"spacebridge-dupe-troop",
				new Dictionary<string,string>()
				{
					{"troop", Lang.Tran(upgradePath.troopIdentity == null ? string.Empty : upgradePath.troopIdentity.name)}
				},
				"Duplicate [troop] found");
		}
		
		if(this.sparkGainedLabel != null && upgradePath != null)
		{
			this.sparkGainedLabel.text = Lang.Tran(
				"spacebridge-dupe-troop-converted",
				new Dictionary<string,string>()
				{
					{"amount", string.Empty + upgradePath.sparkOnDuplicateUnlock}
				},
				"Converted to [amount] spark");
		}
	}
	
	public void OnClick()
	{
		if(this.clickCallback != null)
		{
			this.clickCallback();
		}
	}
}
