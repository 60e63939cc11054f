using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Lists the battle zones the player can see, one card each, in the config's order. The zone
/// suggested is the hardest whose recommended power the player's best squad reaches (the first
/// zone when none is reached).
/// </summary>
public class BattleZonesDialog : BaseDialog
{
	public UIGrid Grid;
	public BattleZoneItem ItemPrefab;

	public static BattleZonesDialog Show(List<BattleZoneTemplate> zones, GameObject prefab)
	{
		BattleZonesDialog dialog = RootUI.AddDialogPrefab<BattleZonesDialog>(prefab);
		if (dialog != null)
		{
			dialog.Populate(zones);
		}
		return dialog;
	}

	private void Populate(List<BattleZoneTemplate> zones)
	{
		if (ItemPrefab == null || zones == null)
		{
			return;
		}
		GameObject parent = Grid != null ? Grid.gameObject : gameObject;
		int squadPower = Session.HasProfile ? Session.Instance.Profile.Troops.GetMaxSquadPower() : 0;
		BattleZoneItem suggested = null;
		int suggestedPower = -1;
		foreach (BattleZoneTemplate zone in zones)
		{
			BattleZoneItem item = NGUITools.AddChild(parent, ItemPrefab.gameObject).GetComponent<BattleZoneItem>();
			item.Populate(zone);
			item.SetSuggested(false);
			int power = BattleZoneUtils.GetPower(zone);
			if (suggested == null || (power <= squadPower && power > suggestedPower))
			{
				suggested = item;
				suggestedPower = power <= squadPower ? power : -1;
			}
		}
		if (suggested != null)
		{
			suggested.SetSuggested(true);
		}
		if (Grid != null)
		{
			Grid.Reposition();
		}
	}
}
