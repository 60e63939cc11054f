/*
 * Castle upgrade dialog. After the base population, it fills a pooled table with one cell per
 * building unlocked between the previous castle level and the profile's current castle level.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class UpgradedCastleDialog : UpgradedBuildingDialog
{
    [SerializeField] CastleUnlockCell cellPrefab;
    [SerializeField] SAPooledUITable table;

    protected override void StartPopulation()
    {
        base.StartPopulation();
        
        int lvl = Session.Instance.Profile.CastleLevel;
        List<BuildingCastleUnlock> unlocks = TileWorldUtils.FindBuildingsUnlocked(lvl - 1, lvl);

        if (table)
        {
            table.KeepInvisible = true;
            table.Populate<CastleUnlockCell, BuildingCastleUnlock>(cellPrefab, unlocks, PopulateCell);
        }
    }

    void PopulateCell(CastleUnlockCell cell, BuildingCastleUnlock unlock)
    {
        cell.Populate(unlock);
    }
}
