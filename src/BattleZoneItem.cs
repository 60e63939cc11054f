/*
 * Fills one battle zone card and starts a PvP search from it. Populate writes the name, cost,
 * faction artwork, XP bonus, honour cap and as many resource caps as there are reward slots. It
 * then evaluates the zone requirements once and uses that result to enable the battle button, tint
 * the backing grid, and swap the requirement message against the cost display. HandleClick checks
 * troop availability and runs the requirements action. On success it closes dialogs, blocks
 * further clicks and starts the opponent search. Both methods use the stored template, so Populate
 * must run before any click.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class BattleZoneItem : MonoBehaviour
{
    [SerializeField] 
    private UILabel nameLabel;

    [SerializeField] 
    private ButtonSymbol button;

    [SerializeField]
    private ResourceAmountSymbol battleCost;

    [SerializeField]
    private UIScalingSprite imageSprite;

    [SerializeField] 
    private BattleZoneResourceReward HonourReward;

    [SerializeField] 
    private BattleZoneResourceReward XPReward;

    [SerializeField]
    private BattleZoneResourceReward[] ResourceRewards;

    [SerializeField]
    private GameObject reqBG;

    [SerializeField] 
    private UILabel reqLabel;

    [SerializeField] 
    private UILabel difficultyLabel;

	[SerializeField]
	private GameObject suggestedLabel;

    [SerializeField]
    private FactionSpecificComponent backingGrid;

    /// <summary>
    /// Cleared once a search starts, so a second click cannot start another.
    /// </summary>
    bool allowClicks = true;

    BattleZoneTemplate template;
    
    public void Populate(BattleZoneTemplate template)
    {       
        this.template = template;

        if(nameLabel != null)
        {
            nameLabel.text = Lang.Tran(template.name);
        }
        
        if(battleCost != null)
        {
            battleCost.SetCost(template.battleCost);
        }

        // Faction artwork loads only when the player has a faction; otherwise the sprite keeps its
        // prefab image.
        if (imageSprite && Session.Instance.Profile.Faction.HasFaction())
        {
            ResourceLoader.Instance.LoadInto(imageSprite, template.uiImageByFaction.Resolve(Session.Instance.Profile.Faction.Faction), true);
        }

        if (XPReward != null)
        {
            // The multiplier is shown as a bonus percentage: 1.25 gives (1.25 - 1) * 100 = 25
            // before formatting.
            var precentage =  StringUtils.AddCommasToNumber((template.xpMultiplier - 1f) * 100f);
            var overrideValue =  Lang.Tran("battleszone-xp-bonus-value", new System.Collections.Generic.Dictionary<string, string>(){{"percentage" , precentage}}, "[percentage]%");

            XPReward.OverrideTitle(Lang.Tran("battlezone-xp-bonus-title", "XP Bonus"));
            XPReward.OverrideValue(overrideValue);
            XPReward.OverrideSprite(Config.Shared.uiConfig.troopXpIcon);
        }

        if(HonourReward != null)
        {
            HonourReward.SetResource(Lang.Tran("battlezone-max-honor-title", "Honor Cap"), template.honorCap, ResourceType.Honour);
        }

        // Caps fill reward slots in order, skipping caps without a range, and caps beyond the slot
        // count are dropped. With 3 slots and caps A (ranged), B (no range) and C (ranged), slots
        // 0 and 1 get A and C, and the loop below hides slot 2.
        int resourceMaxCount = 0;
        foreach (var cap in template.resourceCaps)
        {
            if(cap.range != null && resourceMaxCount < ResourceRewards.Length)
            {
                ResourceRewards[resourceMaxCount].SetResource(Lang.Tran("battlezone-max-reward-title", "Max Reward"), cap.range.max, cap.type);
                resourceMaxCount++;
            }
        }

        for (int remainingRewardSlots = resourceMaxCount; remainingRewardSlots < ResourceRewards.Length; remainingRewardSlots++)
        {
            ResourceRewards[remainingRewardSlots].gameObject.SetActiveIfExists(false);
        }
        
        // Evaluated once and reused for the button, the grid tint and the requirement display.
        Requirements.EvalResult evalReq = Requirements.Eval(BasePredicate.Create( template.requirements ) );
        
        // When requirements fail, the button's click handler and text are left untouched.
        if(button != null && evalReq.Passed)
        {
            button.ResetOnClick(HandleClick);
            button.SetText(Lang.Tran("battlezone-battle", "Battle"));
            HighlightsManager.SetHighlightKeyForObject(button.gameObject, "battlezone:" + template.id);
        }

        if (backingGrid != null)
        {
            // Locked zones, or a missing session profile, get the neutral faction look; unlocked
            // zones use the player's faction.
            backingGrid.SetForFaction(!evalReq.Passed || !Session.HasProfile ? FactionUtils.Factions.Neutral : FactionUtils.ResolveFaction(Session.Instance.Profile));
        }

        // Locked zones hide the cost icon and amount and show the short requirement message
        // instead; unlocked zones do the reverse.
        reqBG.SetActiveIfExists(!evalReq.Passed);
        if (!evalReq.Passed)
        {
            if (reqLabel != null)
            {
            reqLabel.gameObject.SetActive(true);
            reqLabel.text = evalReq.GetShortMessage();
                if (battleCost != null && battleCost.InternalSprite != null && battleCost.InternalLabel)
                {
                    battleCost.InternalSprite.gameObject.SetActive(false);
                    battleCost.InternalLabel.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (reqLabel != null)
            {
                reqLabel.gameObject.SetActive(false);
            }
            if (battleCost != null && battleCost.InternalSprite != null && battleCost.InternalLabel)
            {
                battleCost.InternalSprite.gameObject.SetActive(true);
                battleCost.InternalLabel.gameObject.SetActive(true);
            }
        }

        if (difficultyLabel != null)
        {
            // The displayed difficulty is the zone power rounded to a whole number, and the label
            // colour comes from the player's difficulty entry when one is found.
            float power = BattleZoneUtils.GetPower(template);
            difficultyLabel.text = Mathf.RoundToInt(power).ToString();

            var diff = BattleZoneUtils.GetDifficulty(template, Session.Instance.Profile);
            
            if( diff != null )
            {                
                difficultyLabel.color = CmsConverter.ParseColor(diff.colour);
            }
        }
    }

    void HandleClick (ButtonSymbol obj)
    {
        if(!allowClicks)
            return;
        
        // With no troops available, an information dialog is shown and the requirements are not
        // acted on.
        if(Session.Instance.Profile.Troops.HasTroopsAvailableForBattle())
        {
	        // Requirements.Act reports through a callback, and only a successful result starts the
	        // battle.
	        Requirements.Act (template.requirements, (result)=> {
                
		        if (result.Success) // requirements are met
		        {
                    // Dialogs close before the search starts; allowClicks is never set back to
                    // true here, so further taps on this item do nothing.
                    RootUI.Instance.CloseAllDialogs();
                    allowClicks = false;
                    FindPlayerToAttackPvPCommand.StartCoroutine(template);

                    var battleDifficulty = BattleZoneUtils.GetDifficulty(template, Session.Instance.Profile);
                    if (battleDifficulty != null)
                    {
                        // The analytics page view, tagged with the difficulty name, is sent only
                        // when a difficulty resolves.
                        Analytics.TrackEvent("app.view", "app_funnel_page", "BattleZonesDialog-" + battleDifficulty.name);
                    }
		        }
	        });            
        }
        else
        {
            BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
            {
                Title = Lang.Tran("pvp-battle-no-troops-title", "No Troops Available"),
                Headline = Lang.Tran("pvp-battle-no-troops-headline", "Sorry!"),
                Body = Lang.Tran("pvp-battle-no-troops-desc", "You currently have no troops available to battle!"),
            });
        }
    }

	public void SetSuggested(bool suggested)
	{
		suggestedLabel.SetActiveIfExists(suggested);
	}
}
