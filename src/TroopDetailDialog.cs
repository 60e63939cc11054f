/*
 * Hosts a TroopDetailPanel in a non-blocking dialog and lets a PanelSelector page through a list
 * of upgrade paths. Show loads and adds the prefab, and Awake spawns the panel as a child.
 * SetTroops hands the list to the selector, and SetTemplate forwards each chosen path to the
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

[RequireComponent(typeof(PanelSelector))]
public class TroopDetailDialog : BaseDialog
{
	private List<TroopUpgradePath> troopUpgradePaths;
	[SerializeField]
	private TroopDetailPanel detailsPrefab;
	private TroopDetailPanel detailsPanel;

	private string upgradePathId;

    public override bool IsBlocking { get { return false; } }

    public static TroopDetailDialog Show()
    {
        UnityAsset asset = Config.Shared.uiConfig.troopDetailDialogPrefab;
        UnityEngine.Object prefab = ResourceLoader.Instance.Load(asset);

        TroopDetailDialog dialog = RootUI.AddDialogPrefab<TroopDetailDialog>(prefab);
        return dialog;
    }
	public void Awake()
	{
		if(detailsPrefab)
		{
			// The panel is only created when a prefab is assigned; the other methods check for it
			// before use.
			detailsPanel = NGUITools.AddChild(gameObject, detailsPrefab.gameObject).GetComponent<TroopDetailPanel>();
		}
	}
    protected override string GetTrackingAppFunnelPage()
    {
        return "troop_detail";
    }
	public void SetTroops(List<TroopUpgradePath> troops)
	{
        troopUpgradePaths = troops;
		PanelSelector panelSelector = GetComponent<PanelSelector>();		
		if(panelSelector != null)
		{
			// The selector reads the current path back from the panel, and calls SetTemplate with
			// the new index when the user switches.
			panelSelector.Setup(troopUpgradePaths, 
			                    ()=> detailsPanel.Troop.troopUpgradePath, 
			                    (newIndex, newTroop)=> SetTemplate(newTroop, newIndex));
        }
	}
	public void SetTemplate(TroopUpgradePath upgradePath, int index = -1)
	{
        upgradePathId = upgradePath.id;
		if (detailsPanel)
		{
			// The profile decides which template of the path is shown.
			TroopTemplate template = Session.Instance.Profile.Troops.GetTemplateByUpgradePath(upgradePath);
			detailsPanel.SetTemplate(template, troopUpgradePaths, index);
		}
	}
	public void ShowUpgradeButtons(bool show)
	{
		if(detailsPanel)
		{
			detailsPanel.ShowUpgradeButtons(show);
		}
	}
}
