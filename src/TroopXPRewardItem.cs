/*
 * Fills a reward row for troop XP: a translated title and the earned XP as "+N". When a troop
 * detail view is assigned, it also shows that troop's upgrade path and XP gain.
 */
using com.torvinex.wolf.model;
using UnityEngine;

public class TroopXPRewardItem : ConsolidatedRewardItem
{
	[SerializeField] private TroopDetailComponent troopDetail;

	public override bool Setup(RewardData rewardData)
	{
		PopulateUtil.Activate(titleLabel, Lang.Tran("reward-xp-gained", "XP Gained"));
		PopulateUtil.Activate(amountLabel, "+" + rewardData.troopXp.xpEarned.ToString());

		if (troopDetail)
		{
			var troop = Config.Shared.GetTroopById(rewardData.troopXp.troopId);
			// An unknown troop id passes null to the detail view.
			troopDetail.Setup(troop == null ? null : troop.troopUpgradePath);
			if (troopDetail.xpGain != null)
			{
				troopDetail.xpGain.Setup(rewardData.troopXp);
			}
		}

		return true;
	}
}
