/*
 * Wraps one inventory record for the inventory table. It draws the reward and its count into a
 * cell or the portrait. When used, it enqueues a consume command for chests, currency and battle
 * boosts, but currency that would pass the resource cap first asks for confirmation.
 */
using System;
using comms;
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class InventoryItem : BaseInventoryItem
{
    protected UserProfile profile;

    protected InventoryItemTO item;

    BaseReward baseReward;

    public InventoryItem(UserProfile profile, InventoryItemTO item, int sectionIndex, int cellIndex) : base(sectionIndex, cellIndex)
    {
        this.profile = profile;
        this.item = item;
        baseReward = this.item.reward;
    }

    public override int Count()
    {
        return item.count;
    }

    public override bool Use()
    {
        return Consume();
    }

    public override bool Consume()
    {
        if (item.reward is ChestReward)
        {
            DoConsume();

            return true;
        }
        else if (item.reward is CurrencyReward && (item.reward as CurrencyReward).resource != null)
        {
            Resource resource = (item.reward as CurrencyReward).resource;
            int max = profile.Resources.GetCap(resource.type, false);
            int current = profile.Resources.Get(resource.type);
            // A cap of -1 means no limit. For example, with a cap of 1000, 800 held and a reward
            // of 500, the loss is 300 and the effective claim is 200, so the player is asked
            // first.
            if (max != -1 && (current + resource.amount) > max)
            {
                string messageKey = "consume-inventory-confirm";
                string fallbackMessage = "Are you sure you wish to claim [rewardAmount] [resource] now? You can only store [cap], so you would only get [effectiveClaim] and lose [loss].";
                var args = new Dictionary<string,string>
                {
                        { "resource", WolfLang.GetName(resource.type) }
                        ,{ "rewardAmount", resource.amount.AddCommasToNumber()}
                        ,{ "cap", max.AddCommasToNumber()}
                        ,{ "loss", (current + resource.amount - max).AddCommasToNumber()}
                        ,{ "effectiveClaim", (max - current).AddCommasToNumber()}
                };
                string message = Lang.Tran(messageKey, args, fallbackMessage);
                var options = new Dictionary<string, System.Action>(); 
                // USE ANYWAY consumes the full reward; CANCEL has no action attached, so nothing
                // is consumed.
                options.Add(Lang.Tran("button-useanyway", "USE ANYWAY"), DoConsume);
                options.Add(Lang.Tran("button-cancel", "CANCEL"), null);
                BasicDialog.Show(message, options);
            }
            else
            {
                DoConsume();
            }
            // True is returned even when only the confirmation is shown, before the player
            // answers.
            return true;
        }
        else if (item.reward is BattleBoosterReward)
        {
            DoConsume();
            return true;
        }

        // Any other reward type, or currency without a resource, cannot be used here.
        return false;
    }

    void DoConsume()
    {
        ConsumeInventoryCommand.CreateAndEnqueue(profile, item.reward);
    }

    public override void Populate(PortraitPanelSymbol portrait)
    {
        portrait.SetTemplate(baseReward, item.count, true);
    }

    public override void Populate(InventoryCell uiCell)
    {
        uiCell.portrait.SetTemplate(baseReward, item.count, true);
        // Linking the cell back to this item lets the cell's click reach Select.
        uiCell.item = this;

        GameObjectUtils.SetActiveIfExists(uiCell.noItemContainer, false);
        GameObjectUtils.SetActiveIfExists(uiCell.itemContainer, true);
    }

    public override bool ShouldShowButton()
    {
        // Boosters are handled by Consume but never show the use button.
        if (item == null || item.reward == null || item.reward is BattleBoosterReward)
        {
            return false;    
        }
        return true;
    }
}
