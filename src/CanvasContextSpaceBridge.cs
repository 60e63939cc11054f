/*
 * Sets up the space bridge panel so that its button and badge follow the number of available
 * chests. With chests, the button opens the space bridge; without any, it reads "get more" and
 * opens the chest shop instead.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasContextSpaceBridge : CanvasContextUpgrade
{
	[SerializeField] private RoosterSymbol rooster;
	[SerializeField] private ButtonSymbol spaceBridgeButton;

	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);

		if (rooster != null)
		{
			rooster.SetRoosterFormula(delegate {
				// The badge counts available chests plus the chest shop category's own badge
				// count.
				return SpaceBridgeDialog.GetNumChestsToShow() + ConfigUtils.GetRoosterCountForChestShopCategory();
			});
		}

		if(spaceBridgeButton != null)
		{
			int chestCount = SpaceBridgeDialog.GetNumChestsToShow();
			if(chestCount > 0)
			{
				spaceBridgeButton.SetText(Lang.Tran("spacebridge-ctx-spacebridge", "Space Bridge"));
			}
			else
			{
				spaceBridgeButton.SetText(Lang.Tran("spacebridge-ctx-shop", "Get More"));
			}
		}
	}

	/// <summary>
	/// Redoes the button text choice each time the panel is enabled. The badge is refreshed with
	/// the chest count alone.
	/// </summary>
	private void OnEnable()
	{
		if(spaceBridgeButton != null)
		{
			int chestCount = SpaceBridgeDialog.GetNumChestsToShow();
			if(chestCount > 0)
			{
				spaceBridgeButton.SetText(Lang.Tran("spacebridge-ctx-spacebridge", "Space Bridge"));
			}
			else
			{
				spaceBridgeButton.SetText(Lang.Tran("spacebridge-ctx-shop", "Get More"));
			}
		}
		if(rooster != null)
		{
			rooster.Refresh(SpaceBridgeDialog.GetNumChestsToShow());
		}
	}

	public void OpenSpaceBridge()
	{
		if(SpaceBridgeDialog.GetNumChestsToShow() > 0)
		{
			End();
			SpaceBridgeDialog.Show();
		}
		else
		{
			SpaceBridgeDialog.ShowChestShop();
		}
	}
}
