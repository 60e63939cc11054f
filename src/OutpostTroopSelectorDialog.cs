/*
 * Lists the troops available for one outpost and passes the chosen troop to a caller's callback,
 * then closes. Show loads the dialog prefab, adds it to the UI, and stores the callback and
 * outpost. Start then fills the grid, which reads the outpost, so both must be assigned before
 * Start runs.
 */
using System;
using UnityEngine;

public class OutpostTroopSelectorDialog : BaseDialog
{
    public OutpostTroopSelectorItem ItemPrefab;
    public SAPooledUITable Grid;

    private Action<com.torvinex.wolf.config.TroopTemplate> onTroopSelected;
    private TroopAssignableBuilding outpost;

    protected override void Start()
    {
        base.Start();

        Populate();
    }

    private void Populate()
    {
        var templates = Session.Instance.Profile.Troops.GetTroopsAvailableForOutpost(outpost);
        // Each row gets OnTroopSelected, so every choice goes through this dialog and closes it.
        Grid.Populate(ItemPrefab, templates, (ui, item) => ui.Setup(item, OnTroopSelected));
    }

    private void OnTroopSelected(com.torvinex.wolf.config.TroopTemplate troop)
    {
        // A null callback still closes the dialog.
        if (onTroopSelected != null)
        {
            onTroopSelected(troop);
        }

        Close();
    }

    public static OutpostTroopSelectorDialog Show(TroopAssignableBuilding outpost, Action<com.torvinex.wolf.config.TroopTemplate> onTroopSelected)
    {
        var dialogAsset = ResourceLoader.Instance.Load(Config.Shared.uiConfig.outpostTroopSelectorDialog);
        var dlg = RootUI.AddDialogPrefab(dialogAsset).GetComponent<OutpostTroopSelectorDialog>();
        dlg.onTroopSelected = onTroopSelected;
        dlg.outpost = outpost;
        return dlg;
    }
}
