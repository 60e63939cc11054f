/*
 * Switches a building panel between a main section and an upgrade page within one frame. A
 * building under construction goes straight to the upgrade page when upgradeScreenIfBuilding is
 * set. The upgrade button opens the page unless work is running, and TryGoBack returns to the main
 * section. The page is created from the prefab when first needed, and either section ending closes
 * this panel.
 */
using UnityEngine;

public class CanvasCtxSections : CanvasContextUpgrade
{
	[SerializeField] private CanvasContextBase mainSection;
	[SerializeField] private CanvasContextUpgrade upgradePrefab;
	[SerializeField] private UIWidget upgradePageArea;
	[SerializeField] private CanvasContextUpgrade upgradePage;
	[SerializeField] private bool upgradeScreenIfBuilding = true;

	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);

		if(upgradeScreenIfBuilding && CurrentEntity.Building.BeingBuilt)
		{
			PopulateUpgradePage();
		}
		else if(mainSection)
		{
			if(upgradePage != null || upgradePrefab != null)
			{
				// With this flag, a shuttle main section is replaced by the upgrade page, which is
				// built first if it does not exist yet. The fields are swapped so later calls
				// treat the page as the main section, and the method returns before the activation
				// and population below.
				if(mainSection is CanvasCtxShuttle && ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.EmptyShuttleOnTroopSelect))	
				{
					if(upgradePage == null)	
					{	
						PopulateUpgradePage();	
					}

					mainSection = upgradePage;	
					upgradePage = null;
					return;	
				}
			}
			
			GameObjectUtils.SetActiveIfExists(mainSection, true);
			GameObjectUtils.SetActiveIfExists(upgradePage, false);
			// Removing the handler before adding it keeps a single handler across repeated
			// Populate calls.
			mainSection.Ended -= HandleEnded;
			mainSection.Ended += HandleEnded;
			mainSection.Populate(entity);
			if(upgradePage)
			{
				upgradePage.gameObject.SetActive(false);
			}
		}
	}
	
	private void HandleEnded()
	{
		End();
	}

	public override void UpgradeButtonClicked()
	{
		if(CurrentEntity.Building.WorkInProgress)
		{
			base.UpgradeButtonClicked();
		}
		else
		{
			PopulateUpgradePage();
		}
	}

	private void PopulateUpgradePage()
	{
		GameObjectUtils.SetActiveIfExists(mainSection, false);
		GameObjectUtils.SetActiveIfExists(upgradePage, true);

		if(!upgradePage && upgradePrefab)
		{	
			GameObject parent = (!upgradePageArea) ? gameObject : upgradePageArea.gameObject;
			GameObject go = NGUITools.AddChild(parent, upgradePrefab.gameObject);

			upgradePage = go.GetComponent<CanvasContextUpgrade>();

			if(upgradePageArea)
			{
				UIWidget wid = go.GetComponent<UIWidget>();
				if(wid)
				{
					wid.SetAnchor(parent, 0, 0, 0, 0);
				}
			}
		}
		
		if(upgradePage)
		{
			upgradePage.Ended -= HandleEnded;
			upgradePage.Ended += HandleEnded;
			upgradePage.Populate(CurrentEntity);
		}
	}

	public override bool TryGoBack()
	{
		if(upgradePage && upgradePage.gameObject.activeSelf)
		{
			// While the building is under construction with upgradeScreenIfBuilding set, the page
			// stays and back reports false.
			if(!upgradeScreenIfBuilding || !CurrentEntity.Building.BeingBuilt)
			{
				GameObjectUtils.SetActiveIfExists(mainSection, true);
				GameObjectUtils.SetActiveIfExists(upgradePage, false);
				return true;
			}
		}

		return false;
	}
}
