using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Lists the campaigns the player can see, one portrait each. Tapping one plays its next battle
/// (the first node not yet completed); a finished campaign, or one whose next battle cannot be
/// played yet, does nothing.
/// </summary>
public class CampaignGroupsDialog : BaseDialog
{
	public UIGrid Grid;
	public PortraitPanelSymbol ItemPrefab;

	public static CampaignGroupsDialog Show(List<CampaignGroup> groups, GameObject prefab)
	{
		CampaignGroupsDialog dialog = RootUI.AddDialogPrefab<CampaignGroupsDialog>(prefab);
		if (dialog != null)
		{
			dialog.Populate(groups);
		}
		return dialog;
	}

	private void Populate(List<CampaignGroup> groups)
	{
		if (ItemPrefab == null || groups == null)
		{
			return;
		}
		GameObject parent = Grid != null ? Grid.gameObject : gameObject;
		foreach (CampaignGroup group in groups)
		{
			GameObject item = NGUITools.AddChild(parent, ItemPrefab.gameObject);
			item.GetComponent<PortraitPanelSymbol>().SetTemplate(group);
			ButtonSymbol button = item.GetComponent<ButtonSymbol>();
			if (button != null)
			{
				CampaignGroup clicked = group;
				button.ResetOnClick(b => Play(clicked));
			}
		}
		if (Grid != null)
		{
			Grid.Reposition();
		}
	}

	private void Play(CampaignGroup group)
	{
		PlayerCampaignGroup playerGroup = Session.Instance.Profile.Campaign.FindGroup(group, true);
		PlayerCampaignNode node = playerGroup != null ? playerGroup.GetCurrentNode() : null;
		if (node != null && node.CanPlay())
		{
			RootUI.Instance.CloseAllDialogs();
			node.Play();
		}
	}
}
