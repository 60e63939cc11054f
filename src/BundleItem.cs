using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// One cell of a bundle dialog: the reward an item of the bundle grants, and how many of it the
/// bundle holds.
/// </summary>
public class BundleItem : MonoBehaviour
{
	[SerializeField]
	PortraitPanelSymbol portrait;

	public void Setup(InAppPurchaseBundleItem item, int quantity)
	{
		if (portrait != null && item != null && item.reward != null)
		{
			portrait.SetTemplate(item.reward, quantity, true);
		}
	}
}
