/*
 * Shows a troop's technique name, its level out of the maximum, its description, its icon and the
 * step progress toward the next level. It refreshes the level display when the profile reports a
 * technique upgrade on the same upgrade path. SetTroop must run before OnUpgradeClicked, which
 * passes on the stored level and parent dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class TechniqueInfoBox : MonoBehaviour {
	private TroopLevelTO level;
	private int maxLevel;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private UILabel descLabel;
	[SerializeField]
	private UILabel levelIconLabel;
	[SerializeField]
	private UIScalingSprite sprite;
	private CharacterDialog parentCharacterDialog;
	[SerializeField]
	private ProgressBarChunker chunker;
	[SerializeField]
	private TroopStatusEnabler[] enablers;

	public virtual void SetTroop(TroopUpgradePath troop, TroopLevelTO level, CharacterDialog parentDialog) {
		parentCharacterDialog = parentDialog;
		this.level = level;

		if (Session.HasProfile) {
			// Always unsubscribes first, so repeated SetTroop calls leave at most one handler; it
			// subscribes again only when both technique and level exist.
			Session.Instance.Profile.Troops.OnTechniqueLevelUpgraded -= TechniqueUpgradeEvent;
		}

		var technique = troop.technique;

		if (technique != null && level != null) {
			if (Session.HasProfile) {
				Session.Instance.Profile.Troops.OnTechniqueLevelUpgraded += TechniqueUpgradeEvent;
			}
			maxLevel = EntityConfigUtils.GetMaxLevelNumber (technique);

			var currLevel = level.techniqueLevel;
			// A level of 0 is treated as 1, so levels 0 and 1 both look up the level 2 template.
			if (currLevel == 0) {
				currLevel = 1;
			}

			var nextLevelTemplate = EntityConfigUtils.GetTechniqueLevelTemplate (technique, currLevel + 1);

			if (nameLabel != null) {
				nameLabel.text = Lang.Tran (technique.name);
			}

			UpdateLevel ();

			if (descLabel != null) {
				descLabel.text = Lang.Tran (technique.description);
			}

			// When no template exists for the next level, the progress bar is hidden.
			GameObjectUtils.SetActiveIfExists (chunker, nextLevelTemplate != null);

			if (nextLevelTemplate != null && chunker != null) {
				chunker.Setup (level.techniqueStep, (int)nextLevelTemplate.stepsToReach);
			}

			if (sprite != null) {
				if (technique.icon == null) {
					sprite.gameObject.SetActive (false);
				}
				else {
					sprite.gameObject.SetActive (true);
					ResourceLoader.Instance.LoadInto (sprite, technique.icon, true);
				}
			}
		}
	}

	private void TechniqueUpgradeEvent(int slotIndex, TroopLevelTO troopLevel) {
		if (level == null) {
			return;
		}

		// Falls back to the target template when the troop has no current one, and refreshes only
		// if the upgrade is on this box's upgrade path; UpdateLevel then reads from the stored
		// level.
		var template = TroopUtils.GetTemplate (troopLevel) ?? TroopUtils.GetTargetTemplate (troopLevel);

		if (template.troopUpgradePath == TroopUtils.GetTemplate (level).troopUpgradePath) {
			UpdateLevel ();
		}
	}

	void OnDestroy() {
		parentCharacterDialog = null;

		if (Session.HasProfile) {
			var profile = Session.Instance.Profile;
			profile.Troops.OnTechniqueLevelUpgraded -= TechniqueUpgradeEvent;
		}
	}

	private void UpdateLevel() {
		if (levelLabel != null) {
			// Translated with current and max placeholders; for level 3 of 5 the fallback text
			// reads Level 3 / 5.
			levelLabel.text = Lang.Tran ("technique-level-of-max", new Dictionary<string, string> () {
				{ "current", level.techniqueLevel + string.Empty },
				{ "max", maxLevel + string.Empty }
			}, "Level [current] / [max]");
		}

		if (levelIconLabel != null) {
			levelIconLabel.text = level.techniqueLevel + "";
		}

		var state = TroopUtils.GetTroopState (level);

		if (enablers != null) {
			foreach (var enabler in enablers) {
				enabler.Setup (state, true);
			}
		}
	}

	public void OnUpgradeClicked() {
		TechniqueUpgradeDialog.Show (level, parentCharacterDialog);
	}

}
