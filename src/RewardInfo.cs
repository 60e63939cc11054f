/*
 * Fills a reward panel from a reward template: the portrait, a resource or chest amount display, a
 * title and a header naming the reward kind. It branches on the template's concrete type. Most
 * serialized references are checked before use, so one component can serve layouts that lack some
 * of them. Both setup methods always return true.
 */
#pragma warning disable 0168
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model; 

public class RewardInfo : MonoBehaviour
{
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UIScalingSprite genericSprite;
	[SerializeField] ResourceAmountSymbol rewardResource;
	[SerializeField] PortraitPanelSymbol portrait;
	[SerializeField] UILabel rewardTypeHeader;

	[SerializeField] TroopUpgradeControl sparkRewardTroopUpgradeControl;
	[SerializeField] PortraitPanelSymbol sparkRewardTroop;

	/// <summary>
	/// When set, a currency or chest reward hides the first label on the portrait's LabelSymbol.
	/// </summary>
	[SerializeField] bool resourceKillsLabel;

	public bool Setup(BaseReward template, int count)
	{
		// portrait
		if (portrait)
		{
			portrait.SetTemplate(template, count, true);
		}

		if ((rewardTypeHeader != null))
		{
			// Hidden first; later steps turn it back on and set its text, and a later branch's
			// text replaces an earlier one.
			rewardTypeHeader.gameObject.SetActive(false);
		}

		// reward resource
		if (rewardResource != null)
		{
			// Currency and chest rewards are the only types that keep the resource display
			// visible; any other type hides it.
			bool isResourceOrChest = (template is CurrencyReward) || (template is ChestReward);
			rewardResource.gameObject.SetActive(isResourceOrChest);
			if (template is CurrencyReward)
			{
				rewardResource.SetCost(((CurrencyReward)template).resource, false);
			}
			else if (template is ChestReward)
			{
				rewardResource.SetChest(template as ChestReward);
				// Clears the display's inner label after SetChest, dropping any text it showed.
				rewardResource.InternalLabel.text = string.Empty;
			}

			if (isResourceOrChest && resourceKillsLabel && portrait)
			{
				LabelSymbol label =  portrait.GetComponent<LabelSymbol>();
				GameObjectUtils.SetActiveIfExists(label.GetLabel(0), false);
			}
			if ((rewardTypeHeader != null))
			{
				rewardTypeHeader.gameObject.SetActive(true);
				rewardTypeHeader.text = Lang.Tran("reward-header-resource", "Resources Gained");
			}
		}

		// These type branches run after the resource block, so their header text overwrites that
		// block's header for boosts, chests and troop unlocks.
		if (template is BattleBoosterReward)
		{
			// The boost's name is passed to the translator as its key.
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

			if ((rewardTypeHeader != null))
			{
				rewardTypeHeader.gameObject.SetActive(true);
				rewardTypeHeader.text = Lang.Tran("reward-header-boost", "Battle Boost Gained");
			}
		}
		else if (template is ChestReward)
		{
			PopulateUtil.Activate(titleLabel, ConfigUtils.GetChestName(((ChestReward)template).chestId_id));

			if ((rewardTypeHeader != null))
			{
				rewardTypeHeader.gameObject.SetActive(true);
				rewardTypeHeader.text = Lang.Tran("reward-header-chest", "Chest Gained");
			}
		}
		else if (template is PlayerNameChangeReward)
		{
			PopulateUtil.Activate(titleLabel, Lang.Tran("reward-name-change", "Name Change"));
		}
		else if (template is TroopUnlockReward)
		{
			TroopUnlockReward unlockReward = template as TroopUnlockReward;
			// Prefers the troop held in the player's profile. When it is missing or has no
			// template, falls back to the upgrade path's level 0 template, or to level 1 if level
			// 0 is absent.
			TroopLevelTO clientTroop = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(unlockReward.troopUpgradePath_id);
			TroopTemplate serverTroop = clientTroop == null ? null : TroopUtils.GetTemplate(clientTroop);
			if (serverTroop == null)
			{
				TroopUpgradePath upgradePath = Config.Shared.GetTroopUpgradePathById(unlockReward.troopUpgradePath_id);
				if (upgradePath != null)
				{
					serverTroop = TroopUtils.GetTroopLevel(upgradePath, 0) ?? TroopUtils.GetTroopLevel(upgradePath, 1);
				}
			}

			if (serverTroop != null)
			{
				if (sparkRewardTroopUpgradeControl)
				{
					sparkRewardTroopUpgradeControl.Setup(serverTroop.troopUpgradePath);
				}
				if (sparkRewardTroop)
				{
					sparkRewardTroop.SetTemplate(serverTroop, false);
				}
			}

			if ((rewardTypeHeader != null))
			{
				rewardTypeHeader.gameObject.SetActive(true);
				rewardTypeHeader.text = Lang.Tran("reward-header-spark", "Spark Gained");
			}

			// Only a troop already in the profile gets a title. The first viewing announces the
			// unlock and marks it viewed, so a later reward for the same troop shows the duplicate
			// message with its Spark amount.
			if (clientTroop != null)
			{
				bool wasViewed = TroopUtils.HasBeenViewed(clientTroop);
				if (!wasViewed)
				{
					PopulateUtil.Activate(titleLabel, Lang.Tran("character-unlocked", "character", Lang.Tran(serverTroop.GetName()), "[character] UNLOCKED"));
					// Recording the view here is what limits the unlock title to once per troop.
					Session.Instance.Profile.RoosterData.SetTroopViewed(serverTroop.troopUpgradePath_id, true);
				}
				else
				{
					PopulateUtil.Activate(titleLabel, Lang.Tran("character-duplicate-spark-received", new Dictionary<string, string>() { { "amount", serverTroop.troopUpgradePath.sparkOnDuplicateUnlock.ToString() }, { "character", Lang.Tran(serverTroop.GetName()) } }, "Already own [character], converted to [amount] Spark"));
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Shows any text and icon without a reward template: the title gets the text and the generic
	/// sprite loads the icon.
	/// </summary>
	public bool SetupGeneric(UnityAsset icon, string text)
	{
		PopulateUtil.Activate(titleLabel, text);
		if (genericSprite != null)
		{
			genericSprite.gameObject.SetActive(true);
			ResourceLoader.Instance.LoadInto(genericSprite, icon, true);
		}
		return true;
	}
}
