/*
 * Base for troop UI components that act on one upgrade path. Setup stores the path, and
 * GetOwnedTroop looks up the player's level for that path in the session profile. The handlers
 * built on this either move to another scene, show a prompt, open a detail dialog, or check
 * requirements and queue an instant upgrade when they pass. Without a path, GetOwnedTroop returns
 * null.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public abstract class BaseTroopComponent : MonoBehaviour
{
	[SymbolInternal]
	public TroopDetailDialog troopDetailDialogPrefab;

	public TroopUpgradePath UpgradePath
	{
		get;
		protected set;
	}

	public virtual void Setup(TroopUpgradePath upgradePath)
	{
		UpgradePath = upgradePath;
	}

	protected TroopLevelTO GetOwnedTroop()
	{
		PlayerTroops playerTroops = Session.Instance.Profile.Troops;
		// Null when no path is set or when the player owns no troop on that path.
		TroopLevelTO troop = (UpgradePath != null) ? playerTroops.GetTroopLevelByUpgradePathId(UpgradePath.id) : null;
		return troop;
	}

	protected void HandleGetSpark(ButtonSymbol obj)
	{
		Session.Instance.Scenes.GoToWorldMap();
	}

	protected void HandleGetXp(ButtonSymbol obj)
	{
		string body = Lang.Tran("getxp-prompt", "Get XP by taking them into battle!");
		Dictionary<string, Action> options = new Dictionary<string, Action>();
		options.Add(Lang.Tran("button-close", "Close"), delegate
		{
		});
		// The Close option does nothing; only the battle option moves to the world map.
		options.Add(Lang.Tran("button-battlenow", "BATTLE NOW!"), delegate
		{
			Session.Instance.Scenes.GoToWorldMap();
		});
		BasicDialog.Show(body, options);
	}

	protected void HandleUpgrade(ButtonSymbol obj)
	{
		TroopLevelTO upgradingTroop = GetOwnedTroop();

		TroopTemplate currentTemplate = TroopUtils.GetTemplate(upgradingTroop);
		TroopTemplate nextLevelTemplate = TroopUtils.GetNextLevel(currentTemplate);

		// The requirement check targets the next level's template, because that is what the
		// upgrade produces.
		BasePredicate reqs = Requirements.GetTroopPredicate(nextLevelTemplate, Session.Instance.Profile, true);

		Requirements.Eval(reqs).Act(delegate(RequirementActionResult result)
		{
			if (result.Success)
			{
				// The command is queued only on success; a failed evaluation does nothing here.
				com.torvinex.wolf.comms.UpgradeTroopInstantCommand.CreateAndEnqueue(upgradingTroop);
			}
		});
	}

	protected void HandleDetails(ButtonSymbol obj)
	{
		TroopDetailDialog detailDialog;
		if (troopDetailDialogPrefab)
		{
			detailDialog = RootUI.AddDialogPrefab<TroopDetailDialog>(troopDetailDialogPrefab);
		}
		else
		{
			detailDialog = TroopDetailDialog.Show();
		}

		TroopLevelTO ownedTroop = GetOwnedTroop();
		TroopTemplate displayedTroop = null;
		if (ownedTroop != null)
		{
			displayedTroop = TroopUtils.GetTemplate(ownedTroop);
		}
		// Falls back to level 1 of the path when the player owns no troop on it, so unowned troops
		// still show details.
		if (displayedTroop == null && UpgradePath != null)
		{
			displayedTroop = TroopUtils.GetTroopLevel(UpgradePath, 1);
		}

		detailDialog.SetTroops(new List<TroopUpgradePath>());
		detailDialog.SetTemplate(displayedTroop.troopUpgradePath, -1);

		ConsiderShowingUpgradeButtons(detailDialog);
	}

	protected virtual void ConsiderShowingUpgradeButtons(TroopDetailDialog dialog)
	{
		// Upgrade buttons are hidden by default; subclasses override this to show them.
		dialog.ShowUpgradeButtons(false);
	}

	protected void HandleGoToWorkshop(ButtonSymbol obj)
	{
		RootUI.Instance.CloseAllDialogs();
		bool atHome = Session.Instance.Scenes.AtHomeLand() ? true : false;
		// Away from the home land, the dialogs are closed and nothing else happens.
		if (atHome)
		{
			UserProfile user = Session.Instance.Profile;
			if (user != null)
			{
				TileEntity workshop = user.EntitiesOwner.Workshop;
				if (workshop != null)
				{
					ActionHighlightOverlay highLight = ActionHighlightOverlay.CreateForWorld(workshop, Vector3.zero);
					highLight.LifeLeft = 3f;
					WorldView.Current.Camera.PanToPosition(workshop.CenterPosition.x, workshop.CenterPosition.y, -1f, -1f);
				}
				else
				{
					BasicDialog.Show(Lang.Tran("workshop-needed"));
				}
			}
		}
	}
}
