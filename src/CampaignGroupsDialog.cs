using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Lists the nodes of the campaigns the player can see, one portrait each. Tapping one plays its
/// battle; a node completed, or one whose previous node is not, does nothing.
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
			foreach (PlayerCampaignNode node in Session.Instance.Profile.Campaign.FindGroup(group, true).Nodes)
			{
				GameObject item = NGUITools.AddChild(parent, ItemPrefab.gameObject);
				item.GetComponent<PortraitPanelSymbol>().SetTemplate(node.NodeTemplate);
				ButtonSymbol button = item.GetComponent<ButtonSymbol>();
				if (button != null)
				{
					PlayerCampaignNode clicked = node;
					button.ResetOnClick(b => Play(clicked));
				}
			}
		}
		if (Grid != null)
		{
			Grid.Reposition();
		}
	}

	private void Play(PlayerCampaignNode node)
	{
		if (node.CanPlay())
		{
			RootUI.Instance.CloseAllDialogs();
			node.Play();
		}
	}
}
