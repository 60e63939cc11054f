/*
 * Dialog shown after a troop upgrade. ShowForTroop loads the configured prefab and assigns the
 * troop. Start, which Unity runs afterwards, writes the level text, adds a detail panel for the
 * troop, and fills the stat bars from the previous level before animating the visible ones.
 */
using UnityEngine;
using com.torvinex.wolf.server;
using com.torvinex.wolf.config;
using System;
using System.Collections.Generic;

public class UpgradedTroopDialog : BaseDialog
{
    [SerializeField] TroopDetailPanel detailsPrefab = null;
    [SerializeField] GameObject detailsHolder = null;
    [SerializeField] List<StatBarSymbol> statBars = null;

    TroopDetailPanel detailsPanel;
    TroopTemplate troop;


    protected override void Start()
    {
        base.Start();

        // Nothing is populated when the dialog was created without a troop.
        if (troop != null)
        {
            if (Dialog){
                Dialog.Desc = Lang.Tran("upgrade-troopupgraded-lvl", new Dictionary<string, string>() { { "name", EntityConfigUtils.GetName(troop).ToUpper() }, { "level", StringUtils.AddCommasToNumber(troop.level) } }, "[name] UPGRADED TO LEVEL [level]");
            }

            if (detailsPrefab)
            {
                // The panel goes under detailsHolder when one is set, otherwise under this dialog.
                GameObject parent = detailsHolder == null ? this.gameObject : detailsHolder;
                detailsPanel = NGUITools.AddChild(parent, detailsPrefab.gameObject).GetComponent<TroopDetailPanel>();
                detailsPanel.ShowTexts = false;
                detailsPanel.SetTemplate(troop, null, -1, false);
                detailsPanel.ShowUpgradeButtons(false);
            }

            TroopTemplate prev = EntityConfigUtils.FindTroopByPathAndLevel(troop.troopUpgradePath, troop.level - 1, false);
            StatBarSymbol.PopulateUpgradeStats(statBars, prev, null, true);
            foreach (StatBarSymbol bar in statBars)
            {
                // Only bars left active by PopulateUpgradeStats are animated.
                if (bar.gameObject.activeSelf)
                {
                    bar.AnimateToNextStat();
                }
            }
        }
    }

    public static UpgradedTroopDialog ShowForTroop(TroopTemplate troop)
    {
        UnityEngine.Object p = ResourceLoader.Instance.Load(Config.UIConfig.troopUpgradedDialog);
        if(p != null){
		    UpgradedTroopDialog dialog = RootUI.AddDialogPrefab<UpgradedTroopDialog>(p);
            dialog.troop = troop;

            return dialog;
        }

        // Returns null without showing anything when the prefab cannot be loaded.
        return null;
    }
}
