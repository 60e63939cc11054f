/*
 * Fills a troop's detail panel: portrait, technique, stats or unlock prompt, upgrade buttons, list
 * position, backstory and level. SetTemplate derives the ownership state from the player's troops.
 * It uses that state to choose between the unlocked view with min/max stats and the locked view
 * with a suggested chest, then subscribes to UpgradeFinished. When an upgrade finishes on the same
 * path, the handler calls SetTemplate again with the upgraded template and no path list. OnDestroy
 * drops that subscription.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class TroopDetailPanel : MonoBehaviour
{
	public UILabel LevelLabel;
    public PortraitPanelSymbol Portrait;
    [SerializeField]
    private TroopTechniquePanel techniquePanel;
    public SAPooledUITable StatsTable;
	[SerializeField]
	private UIGrid statsGrid;
	[SerializeField]
	private TroopSwitchableStatPair statPrefab;
	/// <summary>
	/// Reusable stat rows for statsGrid, kept between calls so ContentFiller can reuse them; the
	/// local statsList inside SetTemplate is the stat data, not this list.
	/// </summary>
	private List<TroopSwitchableStatPair> statsList = new List<TroopSwitchableStatPair>();
    public GameObject TextsContainer;
    [SerializeField]
    private GameObject statsLockedContainer;
    [SerializeField]
    private UIGrid statsLockedGrid;
	[SerializeField]
		private PortraitPanelSymbol chestPromptPortrait;
    [SerializeField]
    private GameObject statsUnlockedContainer;
	[SerializeField]
	private UILabel scrollPositionLabel;
	[SerializeField]
	private UILabel backstoryLabel;
	[SerializeField]
	private TroopUpgradeControl upgradeControl;

	/// <summary>
	/// When false, the texts container is hidden and no stats, chest prompt or grids are touched.
	/// </summary>
	public bool ShowTexts = true;

	public TroopTemplate Troop { get; private set; }

	/// <summary>
	/// An index of -1 lets SetupPosition find the path in the list itself. A null troop or a
	/// missing profile leaves ownedTroop null, and its state is still computed and used.
	/// </summary>
	public void SetTemplate(TroopTemplate troop, List<TroopUpgradePath> troopUpgradePaths, int index = -1, bool hasJustUpgraded = false)
	{
		Troop = troop;

        TroopLevelTO ownedTroop = null;
        if(troop != null && Session.HasProfile)
        {
			PlayerTroops playerTroops = Session.Instance.Profile.Troops;
            ownedTroop = playerTroops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
        }
        TroopUtils.TroopState state = TroopUtils.GetTroopState(ownedTroop);

        if (Portrait != null)
        {
            // Only the exact MissingInAction state gets the placeholder title and faction portrait
            // instead of the troop's own.
            if (state != TroopUtils.TroopState.MissingInAction)
            {
                Portrait.SetTemplate(troop);
            }
            else
            {
                Portrait.Title = Lang.Tran("troop-unknown", "?????");
                // get a generic portrait for the player's faction
                if (Session.HasProfile)
                    Portrait.SetFaction(Session.Instance.Profile.Faction.Faction);
            }
        }
        if (techniquePanel != null)
            techniquePanel.Setup(EntityConfigUtils.GetTechnique(troop));

		if(ShowTexts)
		{
			if (this.TextsContainer)
				this.TextsContainer.SetActive(true);

			if(TroopUtils.HasState(state, TroopUtils.TroopState.Unlocked))
			{
				GameObjectUtils.SetActiveIfExists(statsLockedContainer, false);
				GameObjectUtils.SetActiveIfExists(statsUnlockedContainer, true);
				if(statPrefab != null)
				{
					// Stats span the troop's minimum and maximum levels; when both are present,
					// the pooled table and the grid are filled from the same data.
					var statsList = EntityStatDisplayUtils.GenerateStatsWithMinMaxLevels(troop, EntityStatNames.GetDefaultStats(troop));
					if (this.StatsTable != null)
						this.StatsTable.Populate(statPrefab, statsList, (ui, stat) =>
				                           {
							ui.Setup(stat);
						});
					if (this.statsGrid != null)
					{
						ContentFiller.ContentFill(statsGrid.gameObject, statPrefab, this.statsList, statsList, 
						                          (TroopSwitchableStatPair ui, EntityStatWithMinMax stat)=>ui.Setup(stat));
						// Lays out the rows again after the fill may have changed their count.
						this.statsGrid.Reposition();
					}
				}
			}
			else
			{
				GameObjectUtils.SetActiveIfExists(statsUnlockedContainer, false);
				GameObjectUtils.SetActiveIfExists(statsLockedContainer, true);
				if (this.chestPromptPortrait != null)
				{
					// The prompt is shown only when the path names a suggested chest for
					// unlocking.
					var suggestedChest = troop.troopUpgradePath.troopUnlockSuggestedChest;
					bool suggestedChestExists = suggestedChest != null;
					this.chestPromptPortrait.gameObject.SetActive(suggestedChestExists);
					if (suggestedChestExists)
					{
						this.chestPromptPortrait.SetTemplate(suggestedChest);
					}
				}
	            if (this.statsLockedGrid != null)
					this.statsLockedGrid.Reposition();
			}
		}
		else if (this.TextsContainer)
			this.TextsContainer.SetActive(false);

        if (troop != null)
		{
			if (upgradeControl)
			{
				upgradeControl.Setup(troop.troopUpgradePath);
				upgradeControl.ShowButtons(TroopUtils.HasState(state, TroopUtils.TroopState.Unlockable | TroopUtils.TroopState.Unlocked));
			}
			SetupPosition(troop.troopUpgradePath, troopUpgradePaths, index);
			SetupBackstory(troop);
            // For example, level 7 on a path whose top level is 20 fills Numerator 7 and
            // Denominator 20, which gives "Level 7/20" with the fallback pattern.
            PopulateUtil.Populate(this.LevelLabel, Lang.Tran("level-number-of-number", 
                                           new Dictionary<string, string>
                                            {
					                           { "Numerator", StringUtils.AddCommasToNumber(troop.level) },
					                           { "Denominator", StringUtils.AddCommasToNumber(TroopUtils.GetMaxTroopLevel(troop.troopUpgradePath).level) }
                                           }, "Level [Numerator]/[Denominator]"));
        }

		if(Session.HasProfile)
		{
			PlayerTroops playerTroops = Session.Instance.Profile.Troops;
			// Removing first means repeated SetTemplate calls leave a single handler.
			playerTroops.UpgradeFinished -= HandleTroopUpgraded;
			playerTroops.UpgradeFinished += HandleTroopUpgraded;
		}
	}
	public void ShowUpgradeButtons(bool show)
	{
		if(upgradeControl != null)
		{
			upgradeControl.ShowButtons(show);
		}
	}
	
	/// <summary>
	/// Hidden when there is no list, as after an upgrade refresh, or when the path is not in it.
	/// </summary>
	private void SetupPosition(TroopUpgradePath upgradePath, List<TroopUpgradePath> troopUpgradePaths, int index)
	{
		if (scrollPositionLabel)
		{
			if(troopUpgradePaths != null && troopUpgradePaths.Count > 0)
			{
				if(index == -1)
				{
	                index = troopUpgradePaths.IndexOf(upgradePath);
				}
				bool posValid = index != -1;
				GameObjectUtils.SetActiveIfExists(scrollPositionLabel, posValid);
				// A zero-based index of 2 in a list of 5 gives Numerator 3 and Denominator 5.
				if(posValid)
	                scrollPositionLabel.text = Lang.Tran("number-of-number", 
                        new Dictionary<string, string>
                        {
	                        { "Numerator", StringUtils.AddCommasToNumber(index + 1) },
	                        { "Denominator", StringUtils.AddCommasToNumber(troopUpgradePaths.Count) }
                        });
			}
			else
			{
				GameObjectUtils.SetActiveIfExists(scrollPositionLabel, false);
			}
		}
	}
	private void SetupBackstory(TroopTemplate troop)
	{
		if (backstoryLabel)
		{
			string tranBackstory = TroopUtils.GenerateTranslatedBackstory(troop);
			// A whitespace-only backstory counts as missing and gets the fallback text.
			if (tranBackstory.Trim().Length <= 0)
			{
                backstoryLabel.text = Lang.Tran("backstory-fallback", "Backstory Missing");
			}
			else
			{
				backstoryLabel.text = tranBackstory;
			}
		}
	}
	private void OnDestroy()
	{
		if (Session.HasProfile)
		{
			PlayerTroops playerTroops = Session.Instance.Profile.Troops;
			playerTroops.UpgradeFinished -= HandleTroopUpgraded;
		}
	}
	private void HandleTroopUpgraded(int slotIndex, TroopLevelTO troopLevel)
	{
		// A destroyed panel ignores the event.
		if(this)
		{
			TroopTemplate upgraded = TroopUtils.GetTemplate(troopLevel);
			// Upgrades of other troops leave this panel as it is.
			if (Troop != null && upgraded != null && upgraded.troopUpgradePath_id != Troop.troopUpgradePath_id)
				return;
			// Passing a null path list makes SetupPosition hide the position label.
			SetTemplate(upgraded, null, -1, true);
		}
	}
	/// <summary>
	/// Tries to buy the current troop's suggested unlock chest and logs an error when the path has
	/// none; needs Troop to have been set by SetTemplate.
	/// </summary>
	public void HandleTryBuyChest()
	{
		ClientChestTemplate chest = Troop.troopUpgradePath.troopUnlockSuggestedChest;
        if(chest != null)
		    ConfigUtils.TryBuy(chest);
        else
            Logger.Error(-1, "No chest");
	}
}
