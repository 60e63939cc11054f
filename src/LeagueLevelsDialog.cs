/*
 * Lists every alliance league level in a pooled table. LeagueLevelsDialog.Show loads the prefab
 * and calls Populate. Populate works out how many levels exist from the KingdomLeague contest
 * rewards and feeds the indices 0..n-1 to the table. The table creates one LeagueLevelPanel per
 * index, which fills in the title, description and icon for that level and marks the player's
 * current league.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class LeagueLevelPanel : MonoBehaviour {
    [SerializeField] UISprite icon;
    [SerializeField] UILabel titleLabel;
    [SerializeField] UILabel descriptionLabel;
    [SerializeField] GameObject currentTag;

    public void Populate(int leagueNumber, int cellIndex) {
        // The "current" tag appears only on the panel whose number equals the player alliance's
        // league level.
        GameObjectUtils.SetActiveIfExists(currentTag, Session.Instance.MyAlliance.Info.LeagueLevel == leagueNumber);

        string leagueNumberString = leagueNumber.ToString();
        // Keys follow "league-N" and "league-N-info". For example, league 2 uses "league-2" and
        // "league-2-info".
        titleLabel.text = Lang.Tran("league-" + leagueNumberString);
        descriptionLabel.text = Lang.Tran("league-" + leagueNumberString + "-info");

        UnityAsset leagueIcon = ContestUtils.GetAllianceLeagueIcon(leagueNumber);
        // If there is no icon for the league, the sprite keeps whatever it showed before, which
        // matters because the panels are pooled.
        if (leagueIcon != null) {
            ResourceLoader.Instance.LoadInto(icon, leagueIcon, true);
        }
    }
}

public class LeagueLevelsDialog : BaseDialog {
    [SerializeField] GameObject panelPrefab;
    [SerializeField] SAPooledUITable table;

    public static void Show() {
        UnityEngine.Object prefab = Resources.Load("UI/dialogs/LeagueLevelsDialog");
        LeagueLevelsDialog dialog = RootUI.AddDialogPrefab<LeagueLevelsDialog>(prefab);
        dialog.Populate();
    }

    /// <summary>
    /// The number of levels is one more than the highest LeagueLevelReward level in any
    /// stage-success reward of any KingdomLeague contest. For example, reward levels 0, 2 and 3
    /// give 4 panels, numbered 0 to 3. With no such rewards, the table is empty.
    /// </summary>
    void Populate() {
        int leagueLevel = 0;
        foreach (ContestTemplate contestTemplate in Config.Shared.contests) {
            if (contestTemplate.type != ContestType.KingdomLeague) {
                continue;
            }

            foreach (ContestStage stage in contestTemplate.stages) {
                foreach (BaseReward reward in stage.stageSuccessfulRewards) {
                    if (reward is LeagueLevelReward) {
                        LeagueLevelReward leagueRward = (LeagueLevelReward)reward;
                        leagueLevel = Mathf.Max(leagueLevel, leagueRward.level + 1);
                    }
                }
            }
        }

        List<int> leagueLevels = new List<int>();
        leagueLevels.Capacity = leagueLevel;
        for (int i = 0; i < leagueLevel; i++) {
            leagueLevels.Add(i);
        }

        // Each int is both the league number and the table item passed to PopulateTableCell.
        table.Populate<int>(PopulateTableCell, leagueLevels);
    }

    GameObject PopulateTableCell(SAPooledUITable table, int leagueNumber, int cellIndex) {
        LeagueLevelPanel panel = table.GetPooledInstance<LeagueLevelPanel>(panelPrefab);
        panel.Populate(leagueNumber, cellIndex);
        return panel.gameObject;
    }
}
