using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// The progress of one troop of the player towards its next level and the buttons that act on
/// it: upgrade (or unlock from stasis) once the experience is there, get experience or sparks
/// while it is not, go to the workshop when a stage upgrade waits, and open the details. Each
/// button shows only in the state it serves; ShowButtons hides them all.
/// </summary>
public class TroopUpgradeControl : BaseTroopComponent
{
	[SerializeField]
	private BarSymbol xpBar;
	[SerializeField]
	private UILabel xpLabel;
	[SerializeField]
	private GameObject buttonsRoot;
	[SerializeField]
	private ButtonSymbol upgradeButton;
	[SerializeField]
	private ButtonSymbol getXpButton;
	[SerializeField]
	private ButtonSymbol getSparkButton;
	[SerializeField]
	private ButtonSymbol workshopButton;
	[SerializeField]
	private ButtonSymbol detailsButton;
	[SerializeField]
	private TroopStatusEnabler[] enablers = new TroopStatusEnabler[0];

	private bool showButtons = true;

	public TroopUtils.TroopState State { get; private set; }

	public override void Setup(TroopUpgradePath upgradePath)
	{
		base.Setup(upgradePath);

		if (upgradeButton != null)
		{
			upgradeButton.ResetOnClick(HandleUpgrade);
		}
		if (getXpButton != null)
		{
			getXpButton.ResetOnClick(HandleGetXp);
		}
		if (getSparkButton != null)
		{
			getSparkButton.ResetOnClick(HandleGetSpark);
		}
		if (workshopButton != null)
		{
			workshopButton.ResetOnClick(HandleGoToWorkshop);
		}
		if (detailsButton != null)
		{
			detailsButton.ResetOnClick(HandleDetails);
		}
		Refresh();
	}

	public void ShowButtons(bool show)
	{
		showButtons = show;
		Refresh();
	}

	/// <summary>
	/// Reads the owned troop again and redraws the bar and the buttons.
	/// </summary>
	public void Refresh()
	{
		TroopLevelTO troopLevel = UpgradePath != null ? GetOwnedTroop() : null;
		State = TroopUtils.GetTroopState(troopLevel);

		TroopTemplate next = TroopUtils.GetNextLevel(TroopUtils.GetTemplate(troopLevel));
		int xp = troopLevel != null ? troopLevel.xp : 0;
		int required = next != null ? next.xpRequired : xp;
		if (xpBar != null)
		{
			xpBar.SetValue(Mathf.Min(xp, required), required);
		}
		if (xpLabel != null)
		{
			xpLabel.text = StringUtils.AddCommasToNumber(xp) + " / " + StringUtils.AddCommasToNumber(required);
		}

		bool enoughXp = TroopUtils.HasState(State, TroopUtils.TroopState.Upgradeable | TroopUtils.TroopState.Unlockable);
		bool locked = TroopUtils.HasState(State, TroopUtils.TroopState.StasisLocked | TroopUtils.TroopState.MissingInAction);
		bool atMax = TroopUtils.HasState(State, TroopUtils.TroopState.Maximum);

		GameObjectUtils.SetActiveIfExists(buttonsRoot, showButtons);
		GameObjectUtils.SetActiveIfExists(upgradeButton, showButtons && enoughXp);
		GameObjectUtils.SetActiveIfExists(getXpButton, showButtons && !enoughXp && !locked && !atMax);
		GameObjectUtils.SetActiveIfExists(getSparkButton, showButtons && !enoughXp && locked);
		GameObjectUtils.SetActiveIfExists(workshopButton, showButtons && TroopUtils.HasState(State, TroopUtils.TroopState.StageUpgradeAvailable));
		GameObjectUtils.SetActiveIfExists(detailsButton, showButtons && troopLevel != null);

		if (enablers != null)
		{
			foreach (TroopStatusEnabler enabler in enablers)
			{
				if (enabler != null)
				{
					enabler.Setup(State, showButtons);
				}
			}
		}
	}
}
