/*
 * Shows the blacksmith building's context panel. On top of the shared upgrade view, it switches
 * between an idle node and an in-progress node, names the target level of a running upgrade, and
 * keeps a badge count of troops that can be stage-upgraded. Populate subscribes to the profile's
 * troop upgrade started and finished events, so the panel redraws whenever either one fires.
 * Unlisten detaches those handlers before each new subscription and again when the object is
 * destroyed.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasContextBlacksmith : CanvasContextUpgrade
{
	[SerializeField] private GameObject inactive;
	[SerializeField] private GameObject inprogress;
	[SerializeField] private UILabel upgradeLabel;
	[SerializeField] private UIScalingSprite upgradeImage;
	[SerializeField] private RoosterSymbol rooster;

	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);
		// Detaching first stops repeated Populate calls from stacking duplicate handlers on the
		// same events.
		Unlisten();
		Session.Instance.Profile.Troops.UpgradeStarted += HandleUpgradeChanged;
		Session.Instance.Profile.Troops.UpgradeFinished += HandleUpgradeChanged;
		bool inProgress = false;
		if (entity.Building.WorkInProgress)
		{
			inProgress = true;
			PopulateUtil.Populate(upgradeLabel, Lang.Tran("upgrade-inprogress", "level", StringUtils.AddCommasToNumber(entity.Building.UpgradeTarget.level),
			                                              "Level [level] Upgrade in Progress"));

			if (upgradeImage && Config.UIConfig.blacksmithUpgradingContextImg != null)
			{
				ResourceLoader.Instance.LoadInto(upgradeImage, Config.UIConfig.blacksmithUpgradingContextImg, true);
			}
		}
		GameObjectUtils.SetActiveIfExists(inprogress, inProgress);
		GameObjectUtils.SetActiveIfExists(inactive, !inProgress);
		if (rooster != null)
		{
			// The badge evaluates this formula itself. It returns 0 when no profile exists, so it
			// never reads Session.Instance.Profile without one.
			rooster.SetRoosterFormula(delegate {
				if (!Session.HasProfile) return 0;
				return Session.Instance.Profile.Troops.FindStageUpgradeableTroops().Count;
			});
		}
	}

	private void Unlisten()
	{
		if (Session.HasProfile)
		{
			PlayerTroops troops = Session.Instance.Profile.Troops;
			troops.UpgradeStarted -= HandleUpgradeChanged;
			troops.UpgradeFinished -= HandleUpgradeChanged;
		}
	}

	private void HandleUpgradeChanged(int slot, com.torvinex.wolf.model.TroopLevelTO troopLevel)
	{
		// Redraws the entity already shown. The slot and level arguments from the event are not
		// used.
		Populate(CurrentEntity);
	}

	private void OnDestroy()
	{
		Unlisten();
	}

	public void UpgradeTroopClicked()
	{
		if (GameFeatures.Instance.Features_Armoury)
		{
			ArmouryDialog.Show();
		}
		else
		{
			WorkshopBuildingDialog.Show();
		}
	}

	protected override void Update()
	{
		base.Update();
	}
}
