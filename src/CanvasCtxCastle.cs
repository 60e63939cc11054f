/*
 * Extends the upgrade panel with a pooled table of the castle unlocks for the profile. The table
 * is rebuilt only when a different entity is shown, so repopulating the same castle leaves it
 * untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class CanvasCtxCastle : CanvasContextUpgrade
{
	[SerializeField] private CastleUnlockCell cellPrefab;
	[SerializeField] private SAPooledUITable table;

	public override void Populate(TileEntity entity)
	{
		bool noSwap = CurrentEntity == entity;
		base.Populate(entity);

		List<BuildingCastleUnlock> unlocks = TileWorldUtils.FindBuildingsUnlocked(Session.Instance.Profile);
		if(table)
		{
			if(!noSwap)
			{
				table.KeepInvisible = true;
				table.Populate<CastleUnlockCell, BuildingCastleUnlock>(cellPrefab, unlocks, PopulateCell);
			}
		}
	}
	
	private void PopulateCell(CastleUnlockCell cell, BuildingCastleUnlock unlock)
	{
		cell.Populate(unlock);
	}
}
