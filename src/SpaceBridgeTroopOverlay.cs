/*
 * Fills a new-troop overlay with the troop's name, description, stars and level-1 offensive power,
 * plays its deploy sound, and runs one stored callback when OnClick is invoked.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class SpaceBridgeTroopOverlay : MonoBehaviour
{
	[SerializeField]
	TroopStarComponent troopStars;
	[SerializeField]
	UILabel troopName;
	[SerializeField]
	UILabel troopDesc;
	[SerializeField]
	UILabel powerLevel;
	
	Action clickCallback;
	
	public void SetUp(TroopUnlockReward reward, Action callback)
	{
		// The callback is reset on every SetUp, so only the latest caller's action runs.
		this.clickCallback = null;
		if(callback != null)
		{
			this.clickCallback += callback;
		}
		
		if(reward != null)
		{
			var upgradePath = Config.Shared.GetTroopUpgradePathById(reward.troopUpgradePath_id);
			
			if(upgradePath != null)
			{
				// Preload the deploy for maximum awesomeness 
				if(upgradePath.troopIdentity != null)
				{
					// The identity's deploy audio is loaded here, before the sound event below is
					// posted.
					ResourceLoader.Instance.LoadAudio(upgradePath.troopIdentity.id, TroopUtils.GetTroopDepolySFXAsset(upgradePath.troopIdentity.id), false);
					
					if(troopName != null)
					{
						troopName.text = Lang.Tran(upgradePath.troopIdentity.name);
					}
					
					if(troopDesc != null)
					{
						troopDesc.text = Lang.Tran(upgradePath.troopIdentity.description);
					}
				}
				
				if(troopStars != null)
				{
					troopStars.SetStars(upgradePath.troopStars);
				}
				
				if(powerLevel != null)
				{
					var troopLevel = TroopUtils.GetTroopLevel(upgradePath, 1);
					// If there is no level-1 template, the power label is left blank.
					powerLevel.text = troopLevel == null ? string.Empty : Lang.Tran("power-n", "Power", troopLevel.offensivePower.ToString(), "Power [Power]");
				}
				
				// Cool, play the sound in 3d
				string deploySfx = TroopUtils.GetTroopDeploySoundEvent(upgradePath);
				if(string.IsNullOrEmpty(deploySfx) == false)
				{
					Sound.PostEvent(deploySfx, null, true);
				}
			}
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
