/*
 * Shows the resources a battle moved, and any chest or currency rewards, in a fixed row of
 * symbols. Amounts are gathered into a StoredResources and filtered to allowedResources, then laid
 * into the leading symbols. The remaining symbols take the winning rewards in order. The component
 * stays active only when resources plus rewards exactly fill the row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.location;

public class BattleResultInfoResources : BattleResultInfo {
  [SerializeField] private ResourceType[] allowedResources;
  [SerializeField] private bool looted;
  
  [SerializeField]
  internal ResourceAmountSymbol[] resourceSymbols = new ResourceAmountSymbol[0];

  public override void Setup(BattleDirector director) {

    Logger.InfoCh("UI", GetType().Name + ".Setup");
    // Rewards are taken from the setup only when the user won; otherwise they count as zero below.
    List<BaseReward> rewards = director.UserWon ? director.Setup.Rewards.WinningRewards : null;
    TileWorld world = director.World;
    bool userWon = director.UserWon;

    StoredResources stolenResources = new StoredResources();
    stolenResources.NegativeAllowed = true;
    
    // On defence, looted components show the stolen amounts spent from a store that starts empty,
    // which is why NegativeAllowed is set above. Other defence components, in a replay, show the
    // defence rewards plus any defender honour change.
    if (director.UserOnDefense) {
      if (looted) {
        stolenResources.Spend(director.StolenResources);
      }
      else {
        ReplayWorldSetup replaySetup = world.Setup as ReplayWorldSetup;
        if (replaySetup != null) {
          stolenResources.Add(replaySetup.DefenceRewards);

          if (replaySetup.resultTo.defenderHonourChange != 0) 
             stolenResources.Add(ResourceType.Honour, replaySetup.resultTo.defenderHonourChange);
        }
      }
    }
    else {
      stolenResources.Add(director.StolenResources);
      stolenResources.Add(director.Setup.GetAttackerRewardResourcesForDisplay(userWon));
    }

    // Keeps only resource types listed in allowedResources; with an empty array nothing passes.
    List<Resource> rewardResources = stolenResources.GetList().FindAll(rr=>{
      return(Array.Exists(allowedResources, ar=>ar==rr.type));
    });
    
    int numResources = rewardResources.Count + ((rewards == null) ? 0 : rewards.Count);
    // With 2 filtered resources, 1 reward and 4 symbols, 3 differs from 4 and the whole component
    // is hidden, though the symbols are still set up below.
    gameObject.SetActive(numResources == resourceSymbols.Length);
    Logger.InfoCh("UI", "BattleResultInfoResources.Setup " + name + " active=" + gameObject.activeSelf + " numResources=" + numResources + " == resourceSymbols.Length " + resourceSymbols.Length + " rewardResources.Count=" + rewardResources.Count + " resourceSymbols.Length=" + resourceSymbols.Length + " showRewards=" + rewards);
    
    int i = 0;
    for (; i < rewardResources.Count && i < resourceSymbols.Length; i++) {
      ResourceAmountSymbol symbol = resourceSymbols[i];
      Resource resource = rewardResources[i];
      bool isSet = (resource.amount != 0);
      symbol.gameObject.SetActive(isSet);
      if (isSet) {
        float multiplierFull = world.Setup.GetOffenceBonusResourceMultiplier(resource.type);
        if (multiplierFull != 0) {
          int baseAmount = resource.amount;
          // The amount is split back into base and bonus. For example, 150 with a multiplier of
          // 0.5 gives 150 / 1.5 = 100 as the base and a +50 postfix.
          resource.amount = (int)(resource.amount / (multiplierFull + 1));
          int bonusAmount = baseAmount - resource.amount;
          if (bonusAmount > 0) {
            symbol.AmountPostfix = " [00FF00]+" + bonusAmount;
          }
        }
        symbol.SetType(resource.type);
        symbol.SetAmount(0, !isSet);
        symbol.SetAmount(resource.amount, isSet);
        if (!userWon) {
          symbol.ShowFull();
        }
      }
    }
    
    int chestRewardIdx = 0;
    // i carries on from the resource loop, so rewards fill only the symbols left over. A reward
    // that is neither a chest nor currency hides its symbol but still uses up its index.
    for (; i < resourceSymbols.Length; i++) {
      BaseReward reward = null;
      if (rewards != null && chestRewardIdx < rewards.Count) {
        reward = rewards[chestRewardIdx];
      }
      ResourceAmountSymbol symbol = resourceSymbols[i];
      bool isSet = (reward != null && ((reward is ChestReward) || (reward is CurrencyReward)));
      symbol.gameObject.SetActive(isSet);
      if (isSet) {
        ChestReward rewardChest = reward as ChestReward;
        if (rewardChest != null) {
          symbol.SetChest(reward as ChestReward);
        }
        else {
          CurrencyReward rewardCurrency = reward as CurrencyReward;
          symbol.SetAmount(rewardCurrency.resource.amount);
          symbol.SetType(rewardCurrency.resource.type);
        }
        if (!userWon) {
          symbol.ShowFull();
        }
      }
      ++chestRewardIdx;
    }
  }
}
