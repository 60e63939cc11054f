/*
 * Fills one row of a consolidated reward list from a reward's template and count. It sets the
 * portrait, then a title and a "+" amount chosen by the template's concrete type. Currency rewards
 * show the resource's own amount rather than the count, and unrecognized types get placeholder
 * text. Setup always returns true.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class RewardItem : ConsolidatedRewardItem
{
	[SerializeField] private UIScalingSprite genericSprite;
	[SerializeField] PortraitPanelSymbol portrait;

	public override bool Setup(RewardData rewardData)
	{
		BaseReward template = rewardData.baseReward.rewardTemplate;

		// portrait
		if (portrait)
		{
			portrait.SetTemplate(template, rewardData.count, false);
		}

		if (template is CurrencyReward)
		{
			PopulateUtil.Activate(titleLabel, WolfLang.GetName(((CurrencyReward)template).resource.type));
			// Uses the amount stored in the currency resource, not rewardData.count; a resource
			// amount of 250 shows "+250".
			PopulateUtil.Activate(amountLabel, "+" + ((CurrencyReward)template).resource.amount.ToString());
		}
		else if (template is BattleBoosterReward)
		{
			BattleBoost boost = Config.Shared.GetBoostById(((BattleBoosterReward)template).boost_id);

			if (titleLabel)
			{
				titleLabel.text = Lang.Tran(boost.name);
			}
			if (boost.image != null && genericSprite != null)
			{
				genericSprite.gameObject.SetActive(true);
				ResourceLoader.Instance.LoadInto(genericSprite, boost.image, true);
			}

			PopulateUtil.Activate(amountLabel, "+" + rewardData.count.ToString());
		}
		else if (template is ChestReward)
		{
			PopulateUtil.Activate(titleLabel, ConfigUtils.GetChestName(((ChestReward)template).chestId_id));
			PopulateUtil.Activate(amountLabel, "+" + rewardData.count.ToString());
		}
		else if (template is PlayerNameChangeReward)
		{
			PopulateUtil.Activate(titleLabel, Lang.Tran("reward-name-change", "Name Change"));
			PopulateUtil.Activate(amountLabel, "+" + rewardData.count.ToString());
		}
		else
		{
			PopulateUtil.Activate(titleLabel, "UNHANDLED REWARD TYPE");
			PopulateUtil.Activate(amountLabel, "FIX THIS");
		}

		return true;
	}
}
