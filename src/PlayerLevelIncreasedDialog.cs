/*
 * Runs the player level-up dialog. ShowLevelIncrease opens it only when both levels are non-null;
 * otherwise it invalidates the session context and returns null. Setup fills the title, subtitle
 * and number from the new level and shows up to two level-up rewards. It also shows the castle
 * building whose player-level requirement equals the new level and hides that panel when none
 * matches. The claim button closes the dialog.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class PlayerLevelIncreasedDialog : BasicDialog
{
    [SerializeField]
    protected UILabel titleLabel;

    [SerializeField]
    protected UILabel subTitleLabel;

    [SerializeField]
    protected UILabel numberLabel;

    [SerializeField]
    private ButtonSymbol claimButton;

    [SerializeField]
    private PortraitPanelSymbol unlockPanel;

    [SerializeField]
    private PortraitPanelSymbol prizePanel1;

    [SerializeField]
    private PortraitPanelSymbol prizePanel2;

    [SerializeField]
    private GameObject prizeContainer;

    /// <summary>
    /// The level being announced, which is always the new level.
    /// </summary>
    private PlayerLevel thisLevel;

    public static PlayerLevelIncreasedDialog ShowLevelIncrease(PlayerLevel oldLevel, PlayerLevel newLevel)
    {
        if (oldLevel != null && newLevel != null)
        {
            UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.playerLevelUpDialog);
            PlayerLevelIncreasedDialog dialog = RootUI.AddDialogPrefab(prefab).GetComponent<PlayerLevelIncreasedDialog>();
            dialog.Setup(oldLevel, newLevel);
            return dialog;
        }
        Session.Instance.Context.InvalidateContext();
        return null;
    }
    

    public void Setup(PlayerLevel oldLevel, PlayerLevel newLevel)
    {
        this.thisLevel = newLevel;

        if (this.titleLabel != null)
        {
            this.titleLabel.text = Lang.Tran("playerlevelup-dialog-header", "Player Level Up!");
        }
        
        if (this.subTitleLabel != null)
        {
            // The [level] placeholder in the fallback text is filled from the dictionary entry
            // with the new level's number.
            this.subTitleLabel.text = Lang.Tran("playerlevelup-dialog-subtitle", new Dictionary<string, string> {{"level",  this.thisLevel.level.ToString().ToUpper()}}, "YOU ARE NOW LEVEL [level]!");
        }

        if (this.numberLabel != null)
        {
            this.numberLabel.text = "" + this.thisLevel.level;
        }
        
        if (this.claimButton != null)
        {
            // Each call to Setup adds another click handler.
            this.claimButton.OnClick += (ButtonSymbol b) => this.ClaimLevel();
        }

        // No rewards hides the prize container. One reward shows only the first panel, and two or
        // more show the first two rewards while any further ones are not displayed.
        if (newLevel.levelupRewards.Length > 0)
        {
            if (this.prizeContainer != null)
            {
                this.prizeContainer.SetActive(true);
            }

            if (this.prizePanel1 != null)
            {
                this.prizePanel1.gameObject.SetActive(true);
                this.prizePanel1.SetTemplate(newLevel.levelupRewards[0], 1);
            }
            

            if (newLevel.levelupRewards.Length > 1)
            {
                this.prizePanel2.gameObject.SetActive(true);
                this.prizePanel2.SetTemplate(newLevel.levelupRewards[1], 1);
            }
            else
            {
                this.prizePanel2.gameObject.SetActive(false);
            }
        }
        else
        {
            if (this.prizeContainer != null)
            {
                this.prizeContainer.SetActive(false);
            }
        }

        BuildingTemplate bt = null;
        foreach (BuildingTemplate buildingTemplate in Config.Shared.buildings)
        {
            // Only Castle buildings gated by a player-level requirement are candidates.
            if (buildingTemplate.type == BuildingType.Castle && buildingTemplate.requirement != null && buildingTemplate.requirement is PlayerLevelRequirement)
            {
                PlayerLevelRequirement level = ((PlayerLevelRequirement)buildingTemplate.requirement);
                // Exact match only. For example, reaching level 5 shows the castle whose minimum
                // level is 5, and the first match ends the search.
                if (level.minPlayerLevel == newLevel.level)
                {
                    bt = buildingTemplate;
                    break;
                }
            }
        }

        if (bt != null)
        {
            if (this.unlockPanel != null)
            {
                this.unlockPanel.gameObject.SetActive(true);
                this.unlockPanel.SetTemplate(bt, 1, false, false);
            }
        }
        else
        {
            if (this.unlockPanel != null)
            {
                this.unlockPanel.gameObject.SetActive(false);
            }
        }
    }

    void ClaimLevel()
    {
        this.Close();
    }
}
