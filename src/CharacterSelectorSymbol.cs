/*
 * Builds a tappable list of troop upgrade paths for the player's faction and keeps a row of star
 * buttons in step with the current selection. Awake filters the configured paths by faction room
 * and by ShouldShowTroop, can keep only the highest star level per troop identity, and sorts the
 * result. Start then fills the pooled table from that list. Each tap on a cell or star button goes
 * through TriggerTroopTapped, which updates UpgradePath, re-marks visible cells and rebuilds the
 * star buttons before raising TroopTapped. Awake reads Session.Instance.Profile.Faction, so a
 * profile must exist when this component wakes.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using com.torvinex.util;

public class CharacterSelectorSymbol : MonoBehaviour, Symbolic {
	/// <summary>
	/// Both lock flags are read only by ShouldShowTroop, which runs only in Awake, so changing them
	/// later does not refilter the list.
	/// </summary>
	public bool IncludePartialLocked = true;
	public bool IncludeFullyLocked;
	/// <summary>
	/// When true, one cell is shown per troop identity (its highest star level), and selection
	/// matches by identity rather than by exact path.
	/// </summary>
	public bool CollapseStarLevels = true;

	[SymbolInternal]
	[SerializeField]
	private SAPooledUITable troopsTable;
	[SerializeField]
	private CharacterSelectorItem selectableTroopPrefab;

	/// <summary>
	/// Zero turns the state filter off; otherwise a troop is listed only when TroopUtils.HasState
	/// accepts its state against these flags.
	/// </summary>
	[EnumFlag]
	public TroopUtils.TroopState RequireState;

	public event Action<TroopUpgradePath> TroopTapped;

	public List<TroopUpgradePath> UpgradePaths { get; private set; }
	/// <summary>
	/// Only SetSelectedUpgradePath assigns this.
	/// </summary>
	public TroopUpgradePath UpgradePath { get; private set; }

	/// <summary>
	/// Button i is bound to the i-th path of the selected identity by ascending stars;
	/// StartButtonsDisabled holds an optional counterpart at the same index, shown when the player
	/// has not reached that level.
	/// </summary>
	public List<ButtonSymbol> StarButtons;
	public List<GameObject> StartButtonsDisabled;

	/// <summary>
	/// Lazy caches, so each button's child components are searched once; the disabled-button cache
	/// also stores null results, while the other two store only hits.
	/// </summary>
	private Dictionary<ButtonSymbol, TroopStarComponent> starsByButton;
	private Dictionary<GameObject, TroopStarComponent> starsByDisabledButton;
	private Dictionary<ButtonSymbol, TroopStatusEnabler[]> enablersByButton;

	void Awake(){
		var profile = Session.Instance.Profile;

		var spaceshipRooms = Config.Shared.spaceshipRooms.Where(sr => sr.faction == profile.Faction.Faction);

		UpgradePaths = new List<TroopUpgradePath>();
		foreach (var path in Config.Shared.troopUpgradePaths){
			if (path != null && path.troopIdentity != null && spaceshipRooms.Contains(path.troopIdentity.troopSpaceshipRoom)){
				if (ShouldShowTroop (path)) {
					UpgradePaths.Add (path);
				}
			}
		}

		// Keeps, per identity, the path with the most stars, and on equal stars the first one seen
		// stays; paths of 1, 3 and 2 stars for one identity leave only the 3-star path.
		if (CollapseStarLevels) {
			Dictionary<TroopIdentityTemplate, TroopUpgradePath> upgradesByIdentity = new Dictionary<TroopIdentityTemplate, TroopUpgradePath> ();
			foreach (var upgrade in UpgradePaths) {
				if (upgrade != null && upgrade.troopIdentity != null) {
					if (upgradesByIdentity.ContainsKey (upgrade.troopIdentity)) {
						if (upgrade.troopStars > upgradesByIdentity [upgrade.troopIdentity].troopStars) {
							upgradesByIdentity [upgrade.troopIdentity] = upgrade;
						}
					}
					else {
						upgradesByIdentity [upgrade.troopIdentity] = upgrade;
					}
				}
			}
			// The list is rebuilt from the dictionary values, so its order is then left to the
			// sort below.
			UpgradePaths.Clear ();
			foreach (var upgrade in upgradesByIdentity.Values) {
				UpgradePaths.Add (upgrade);
			}
		}

		if (Session.HasProfile) {
			var troops = Session.Instance.Profile.Troops;
			if (troops != null) {
				// Troops whose template level is 0 go after those with a level; otherwise power
				// descends: a = 80 and b = 120 give 120 - 80 = 40 > 0, so b comes first. A pair
				// with a missing template compares as equal.
				UpgradePaths.Sort ((TroopUpgradePath a, TroopUpgradePath b) => {
					var templA = troops.GetTemplateByUpgradePath (a);
					var templB = troops.GetTemplateByUpgradePath (b);

					if (templA != null && templB != null) {
						if (templA.level == 0 && templB.level != 0) {
							return 1;
						}
						
						if (templB.level == 0 && templA.level != 0) {
							return -1;
						}

						return TroopUtils.GetTroopPower (templB, troops.GetTechniqueLevelForTemplate (templB)) -
							TroopUtils.GetTroopPower (templA, troops.GetTechniqueLevelForTemplate (templA));
					}
					return 0;
				});
			}
		}
	}

	/// <summary>
	/// Returns false when the player has no level record for the path or its state fails
	/// RequireState. A locked troop then passes only when both IncludeFullyLocked and
	/// IncludePartialLocked are true, because both checks use the same IsLocked test.
	/// </summary>
	private bool ShouldShowTroop(TroopUpgradePath path) {
		var troops = Session.Instance.Profile.Troops;

		var ttoLevel = troops.GetTroopLevelByUpgradePathId (path.id);

		var ret = ttoLevel != null && (RequireState == 0 || TroopUtils.HasState (TroopUtils.GetTroopState (ttoLevel), RequireState));

		if (ret) {

			if (!IncludeFullyLocked && ttoLevel != null && TroopUtils.IsLocked(ttoLevel)) {
				ret = false;
			}
			if (!IncludePartialLocked) {
				if (ret && ttoLevel != null && TroopUtils.IsLocked(ttoLevel)) {
					ret = false;
				}
			}
		}

		return ret;
	}
		
	/// <summary>
	/// The fill callback captures isStarted, so fills that run before it is set skip the selection
	/// step. Any later fill marks the cell selected from UpgradePath, matching by identity when
	/// collapsing.
	/// </summary>
	private void Start(){
		bool isStarted = false;
		if (troopsTable != null) {
			troopsTable.Populate<CharacterSelectorItem, TroopUpgradePath> (selectableTroopPrefab, UpgradePaths, (CharacterSelectorItem ui, TroopUpgradePath upgradePath) => {
				// Removes any BaseDraggableTroop on the cell or its parents, so the cell no longer
				// drags.
				BaseDraggableTroop draggableTroop = ui.gameObject.GetComponentInParent<BaseDraggableTroop> ();
				if (draggableTroop != null) {
					Destroy (draggableTroop);
				}
				ui.SetUpgradePath (upgradePath);

				ButtonSymbol symbol = ui.GetComponent<ButtonSymbol> ();
				if (symbol)
					symbol.ResetOnClick ((ButtonSymbol sym) => {
						TriggerTroopTapped (upgradePath);
					});

				if (isStarted) {
					CharacterSelectorItem troopSelector = ui.GetComponent<CharacterSelectorItem> ();
					if (troopSelector != null) {
						troopSelector.SetSelected (upgradePath == UpgradePath || (CollapseStarLevels
							&& upgradePath != null && UpgradePath != null && upgradePath.troopIdentity == UpgradePath.troopIdentity));
					}
				}

				ActionHighlightUi highlightUi = NGUITools.AddMissingComponent<ActionHighlightUi> (ui.gameObject);
				if (highlightUi) {
					highlightUi.SetHighlightKey(upgradePath.id);
				}
			});
		}
		isStarted = true;

		if (troopsTable != null && troopsTable.ScrollView != null) {
			troopsTable.ScrollView.iOSDragEmulation = false;
		}
	}

	/// <summary>
	/// Does nothing when the same path is passed again, so star buttons are not rebuilt. Only cells
	/// in VisibleCells are re-marked here; other cells get their state when the Start callback
	/// fills them.
	/// </summary>
	public void SetSelectedUpgradePath(TroopUpgradePath newUpgradePath) {
		if (newUpgradePath != UpgradePath) {
			UpgradePath = newUpgradePath;

			if (troopsTable != null) {
				foreach (var visible in troopsTable.VisibleCells) {
					CharacterSelectorItem selector = visible.GetComponent<CharacterSelectorItem> ();
					if (selector) {
						if (CollapseStarLevels) {
							selector.SetSelected (selector.UpgradePath == newUpgradePath || (
							selector.UpgradePath != null && newUpgradePath != null && selector.UpgradePath.troopIdentity == newUpgradePath.troopIdentity));

						} else {
							selector.SetSelected (selector.UpgradePath == newUpgradePath);
						}
					}
				}
			}

			UpdateStarButtons ();
		}
	}

	/// <summary>
	/// Collects every configured path of the selected identity, not only the filtered UpgradePaths,
	/// and sorts them by ascending stars. With paths of 1, 2 and 3 stars and four buttons, buttons
	/// 0 to 2 are bound and button 3 is hidden. A player level of at least 1 shows the button;
	/// otherwise the disabled counterpart appears with that path's star count.
	/// </summary>
	private void UpdateStarButtons() {
		if (UpgradePath != null && StarButtons != null && StarButtons.Count > 0) {
			List<TroopUpgradePath> identityUpgrades = new List<TroopUpgradePath> ();
			foreach (var upgrade in Config.Shared.troopUpgradePaths) {
				if (UpgradePath.troopIdentity == upgrade.troopIdentity) {
					identityUpgrades.Add (upgrade);
				}
			}
			identityUpgrades.Sort ((TroopUpgradePath a, TroopUpgradePath b) => {
				if (a == null || b == null) {
					return 0;
				}
				
				return a.troopStars - b.troopStars;
			});

			for (int i = 0; i < StarButtons.Count; ++i) {
				GameObject disabledButtonGo = null;
				if (StartButtonsDisabled != null && i < StartButtonsDisabled.Count) {
					disabledButtonGo = StartButtonsDisabled[i];
				}
				ButtonSymbol button = StarButtons [i];
				if (button != null) {
					if (i < identityUpgrades.Count) {
						var path = identityUpgrades [i];
						if (path != null) {
							var template = Session.Instance.Profile.Troops.GetTemplateByUpgradePath(path);
							if (template != null && template.level >= 1) {
								button.gameObject.SetActive(true);
								if (disabledButtonGo != null) {
									disabledButtonGo.SetActive(false);
								}
								
							}
							else {
								button.gameObject.SetActive(false);
								if (disabledButtonGo != null) {
									disabledButtonGo.SetActive(true);
									if (starsByDisabledButton == null) {
										starsByDisabledButton = new Dictionary<GameObject, TroopStarComponent>();
									}
									if (!starsByDisabledButton.ContainsKey(disabledButtonGo)) {
										var stars = disabledButtonGo.GetComponentInChildren<TroopStarComponent>();
										starsByDisabledButton[disabledButtonGo] = stars;
									}
									if (starsByDisabledButton.ContainsKey(disabledButtonGo)
										&& starsByDisabledButton[disabledButtonGo] != null) {
										starsByDisabledButton[disabledButtonGo].SetStars(path.troopStars);
									}
								}
							}
							// Applies to shown and hidden buttons alike: the current path's button
							// is disabled, and clicking any other selects its path.
							button.Enabled = (path != UpgradePath);
							button.ResetOnClick((ButtonSymbol a) => {
								TriggerTroopTapped (path);
							});

							if (starsByButton == null) {
								starsByButton = new Dictionary<ButtonSymbol, TroopStarComponent>();
							}
							if (!starsByButton.ContainsKey(button)) {
								var stars = button.GetComponentInChildren<TroopStarComponent>();
								if (stars != null) {
									starsByButton[button] = stars;
								}
							}
							if (starsByButton.ContainsKey(button) && starsByButton[button] != null) {
								starsByButton[button].SetStars(path.troopStars);
							}

							if (enablersByButton == null) {
								enablersByButton = new Dictionary<ButtonSymbol, TroopStatusEnabler[]>();
							}
							if (!enablersByButton.ContainsKey(button)) {
								var enablers = button.GetComponentsInChildren<TroopStatusEnabler>();
								if (enablers != null && enablers.Length > 0) {
									enablersByButton [button] = enablers;
								}
							}
							// Enablers receive the state from the player's level record; without a
							// record they keep their previous setup.
							if (enablersByButton.ContainsKey(button)) {
								var buttonEnablers = enablersByButton [button];
								if (buttonEnablers != null && buttonEnablers.Length > 0 && Session.HasProfile
									&& Session.Instance.Profile.Troops != null) {
									var ttoLevel = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId (path.id);
									if (ttoLevel != null) {
										var state = TroopUtils.GetTroopState (ttoLevel);
										foreach (TroopStatusEnabler ste in buttonEnablers) {
											ste.Setup (state, true);
										}
									}
								}
							}
						}
						else {
							button.gameObject.SetActive(false);
						}
					}
					else {
						button.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Selection is applied before the event, so TroopTapped listeners already see the new
	/// UpgradePath and refreshed star buttons.
	/// </summary>
	private void TriggerTroopTapped(TroopUpgradePath upgradePath) {
		SetSelectedUpgradePath (upgradePath);
		if (TroopTapped != null) {
			TroopTapped (upgradePath);
		}
	}
}
