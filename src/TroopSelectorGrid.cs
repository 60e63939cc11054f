/*
 * Builds and runs the troop grid dialog. Static entry points pick a troop list and a GridParams
 * set for the team screen, an outpost or a battle slot. Show then loads the dialog prefab, copies
 * those settings onto the instance and calls Populate once. Populate fills either the regular or
 * the extended grid with item prefabs, optionally leading with a front item, and totals troop
 * power. Clicks reach the caller's callback through OnTroopClicked, which then closes or hides the
 * dialog. Upgrade events, subscribed in Start and removed in OnDestroy, refresh the matching item
 * and the power total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Grid of Troops, aka 'Team Screen'
/// </summary>
public class TroopSelectorGrid : BaseDialog {

    /// <summary>
    /// Options read once by Show. Null prefab fields keep the dialog's serialized references, and
    /// an empty or null dialogDescriptionId leaves the description empty.
    /// </summary>
    public class GridParams {
        public UnityAsset asset;
        public UnityAsset itemPrefab;
        public UnityAsset frontPrefab;
        public bool showDetails;
        public bool showMarketing;
        public bool showRemoveTroop;
		public string dialogDescriptionId = "troopgrid-description";
        public TroopTemplate selectedTroop;
    }

    /// <summary>
    /// Returns null, showing nothing, when gridParams is null or the dialog prefab cannot be
    /// loaded; the outpost and team screen callers use that to choose a fallback. The callback is
    /// stored before Populate, so items set up there already route clicks to it.
    /// </summary>
    public static TroopSelectorGrid Show(Action<TroopTemplate> troopSelectedAction, List<TroopTemplate> troops, GridParams gridParams) {
        if (gridParams == null) {
            return null;
        }
        if (gridParams.asset == null) {
            gridParams.asset = Config.Shared.uiConfig.troopGridDialog;
        }
        if (gridParams.asset != null) {
            GameObject dialogRoot = ResourceLoader.Instance.Load(Config.Shared.uiConfig.troopGridDialog) as GameObject;
            if (dialogRoot != null) {
                TroopSelectorGrid instance = RootUI.AddDialogPrefab(dialogRoot).GetComponent<TroopSelectorGrid>();
                instance.onTroopSelected = troopSelectedAction;
                instance.troops = troops;
                instance.showDetails = gridParams.showDetails;
                instance.showMarketing = gridParams.showMarketing;
                instance.showRemoveTroop = gridParams.showRemoveTroop;
                instance.selectedTroop = gridParams.selectedTroop;

                // An override applies only when its asset loads as the expected type; otherwise
                // the prefab reference serialized on the dialog stays in use.
                if (gridParams.itemPrefab != null) {
                    TroopSelectorGridItem itemPrefab = ResourceLoader.Instance.Load(gridParams.itemPrefab) as TroopSelectorGridItem;
                    if (itemPrefab != null) {
                        instance.itemPrefab = itemPrefab;
                    }
                }
                if (gridParams.frontPrefab != null) {
                    GameObject frontPrefab = ResourceLoader.Instance.Load(gridParams.frontPrefab) as GameObject;
                    if (frontPrefab != null) {
                        instance.frontPrefab = frontPrefab;
                    }
                }
                instance.Dialog.Desc = !string.IsNullOrEmpty(gridParams.dialogDescriptionId) ? Lang.Tran(gridParams.dialogDescriptionId) : null;
                // Populate must come after every field above is copied, since it reads
                // showDetails, both prefabs and selectedTroop.
                instance.Populate();
                return instance;
            }
        }
        return null;
    }

    /// <summary>
    /// If the grid cannot be shown, OutpostTroopSelectorDialog takes over with the same callback.
    /// </summary>
    public static void ShowForTroopOutpost(Action<TroopTemplate> actionOnTroopSelected, TroopTemplate currentTroop, TroopAssignableBuilding outpost) {
        TroopSelectorGrid grid = null;
        if (Config.Shared.uiConfig.troopGridDialog != null) {
            List<TroopTemplate> troops = Session.Instance.Profile.Troops.GetTroopsAvailableForOutpost(outpost);
            var gridParams = new GridParams {
                asset = Config.Shared.uiConfig.troopGridDialog,
                itemPrefab = Config.Shared.uiConfig.troopGridItem,
                selectedTroop = currentTroop,
                dialogDescriptionId = "troopgrid-outpost-description"
            };
            // The troop already assigned is appended so it appears in the grid and can be marked
            // as selected.
            if (currentTroop != null) {
                troops.Add(currentTroop);
            }
            // The lambda reads grid, which is assigned only after Show returns; by the time a
            // click arrives the variable holds the dialog, so the lambda can close it.
            grid = TroopSelectorGrid.Show((troop) => {
                if (actionOnTroopSelected != null) {
                    actionOnTroopSelected(troop);
                }
                if (grid != null) {
                    grid.Close();
                }
            }, troops, gridParams);
        }
        if (grid == null) {
            // Fall back on OutpostTroopSelectorDialog
            OutpostTroopSelectorDialog.Show(outpost, actionOnTroopSelected);
        }
    }

    public static void ShowTeamScreen() {
        Session.Instance.Scenes.StartCoroutine(ShowTeamScreenTask());
        return;
    }

    /// <summary>
    /// Runs as a coroutine because CharacterDialog.Preload must finish before anything is shown;
    /// ShowTeamScreen starts it on the scenes object.
    /// </summary>
    public static IEnumerator ShowTeamScreenTask() {
        yield return CharacterDialog.Preload(null);
        TroopSelectorGrid grid = null;
        if (Config.Shared.uiConfig.troopGridDialog != null) {
            List<TroopTemplate> troops = Session.Instance.Profile.Troops.GetTroopsUnlocked();
            var parameters = new TroopSelectorGrid.GridParams {
                asset = Config.Shared.uiConfig.troopGridDialog,
                itemPrefab = Config.Shared.uiConfig.troopGridItem,
                frontPrefab = Config.Shared.uiConfig.troopGridGetMoreItem,
                showDetails = true,
                showMarketing = true,
            };
            // A pick opens the character screen for that troop; the else branch runs only while
            // grid is still unset.
            grid = TroopSelectorGrid.Show((troop) => {
                if (grid != null) {
                    grid.ShowCharacterScreen(troop);
                }
                else {
                    CharacterDialog.Show(troop);
                }
            }, troops, parameters);
            if (grid != null) {
                // Set after Show, so Populate is unaffected; it makes a pick hide the grid instead
                // of closing it, keeping it alive behind the character screen, which
                // DoShowCharacterScreen hands it to.
                grid.setsInactiveOnTroopSelected = true;
            }
        }
        // Without a grid, the character dialog opens directly with no troop.
        if (grid == null) {
            CharacterDialog.Show(null);
        }
    }

    /// <summary>
    /// Unlike the outpost path there is no fallback: when the dialog cannot be shown, nothing opens
    /// and the callback is never called.
    /// </summary>
    public static void ShowForBattleTroopSelector(Action<TroopTemplate> actionOnTroopSelected, TroopTemplate currentTroop, List<TroopTemplate> otherTroops) {
        TroopSelectorGrid grid = null;
        if (Config.Shared.uiConfig.troopGridDialog != null) {
            List<TroopTemplate> troops = Session.Instance.Profile.Troops.GetTroopsAvailableForBattle();
            // Drops every troop sharing an identity with a troop in otherTroops, so one identity
            // cannot fill two battle slots; e.g. with otherTroops holding identity A, each A
            // variant in the available list is removed. The cost is troops times otherTroops
            // comparisons.
            troops = troops.Where(t => {
                foreach (var otherTroop in otherTroops) {
                    if (otherTroop.troopUpgradePath.troopIdentity == t.troopUpgradePath.troopIdentity) {
                        return false;
                    }
                }
                return true;
            }).ToList();
            // currentTroop is only highlighted here, not appended, and the front item is the
            // remove button, which reports a null troop.
            var gridParams = new GridParams {
                asset = Config.Shared.uiConfig.troopGridDialog,
                itemPrefab = Config.Shared.uiConfig.troopGridItem,
                frontPrefab = Config.Shared.uiConfig.troopGridRemoveItem,
                showRemoveTroop = true,
                selectedTroop = currentTroop,
                dialogDescriptionId = "troopgrid-battleselect-description"
            };
            grid = TroopSelectorGrid.Show((troop) => {
                if (actionOnTroopSelected != null) {
                    actionOnTroopSelected(troop);
                }
                if (grid != null) {
                    grid.Close();
                }
            }, troops, gridParams);
        }
    }


    //references from ui prefab
    [SerializeField]
	TroopSelectorGridItem itemPrefab;

	[SerializeField]
	GameObject frontPrefab;

	[SerializeField]
	UILabel botTotal;

    [SerializeField]
    UILabel combinedPower;
    /// <summary>
    /// Set by ShowTeamScreenTask; when true, a pick deactivates the dialog rather than closing it.
    /// </summary>
    bool setsInactiveOnTroopSelected = false;
    bool showDetails = false;
    bool showMarketing = false;
    bool showRemoveTroop = false;

    /// <summary>
    /// Items created by ContentFiller in Populate, kept so upgrade events can find and refresh
    /// them; front items are not in this list.
    /// </summary>
    private List<TroopSelectorGridItem> troopItems = new List<TroopSelectorGridItem>();

    Action<TroopTemplate> onTroopSelected;
	Predicate<TroopTemplate> filter;
	List<TroopTemplate> troops;
    TroopTemplate selectedTroop;
    [SerializeField]
    GameObject Regular;
    [SerializeField]
    GameObject Extended;
    [SerializeField]
    UIGrid RegularGrid;
    [SerializeField]
    UIGrid ExtendedGrid;

    /// <summary>
    /// Whichever of RegularGrid or ExtendedGrid Populate chose; null before Populate runs or when
    /// that grid is unassigned.
    /// </summary>
    private UIGrid CurrentGrid;


	protected override void Start ()
	{
		base.Start();

        // Without a profile no handlers are attached, so upgrades leave the grid unchanged.
        if (Session.HasProfile) {
            var profile = Session.Instance.Profile;
            // These handlers are removed in OnDestroy.
            profile.Troops.UpgradeStarted += TroopUpgradeEvent;
            profile.Troops.UpgradeFinished += TroopUpgradeEvent;
            profile.Troops.OnTechniqueLevelUpgraded += TechniqueUpgradeEvent;
        }
	}

	public void Populate()
	{
        int count = 0;
        int combinePower = 0;
        CurrentGrid = null;

        // showDetails picks the layout, extended for details and regular otherwise, and only the
        // chosen root stays active.
        if (Regular != null) {
            GameObjectUtils.SetActiveIfExists(Regular, !showDetails);
        }
        if (Extended != null) {
            GameObjectUtils.SetActiveIfExists(Extended, showDetails);
        }
        if (showDetails) {
            CurrentGrid = ExtendedGrid;
        } else {
            CurrentGrid = RegularGrid;
        }
        
		if (troops != null && CurrentGrid != null) {
            // Alphabetic sorting orders children by name. Front items are renamed "0" so they come
            // first, and SetUpGridItem names troops so that higher power sorts earlier.
            CurrentGrid.sorting = UIGrid.Sorting.Alphabetic;
			count = troops.Count;

            // The same frontPrefab serves as the get-more item here or as the remove item below;
            // the callers above set at most one of the two flags.
            if (showMarketing && frontPrefab != null) {
                var front = NGUITools.AddChild(CurrentGrid.gameObject, frontPrefab.gameObject);
				var comp = front.GetComponent<TroopSelectorGridItem>();
				if (comp != null) {
                    // The get-more item's badge counts from the chest shop category instead of
                    // using the default not-yet-viewed formula.
                    comp.SetRoosterFormula(ConfigUtils.GetRoosterCountForChestShopCategory);
                    comp.Setup(null, OnGetMoreClicked);
                    if (CurrentGrid.sorting == UIGrid.Sorting.Alphabetic) {
                        comp.name = "0";
                    }
				}
			}
            if (showRemoveTroop && frontPrefab != null) {
                var removeItem = NGUITools.AddChild(CurrentGrid.gameObject, frontPrefab.gameObject);
                var comp = removeItem.GetComponent<TroopSelectorGridItem>();
                if (comp != null) {
                    comp.Setup(null, OnRemoveTroopClicked);
                    if (CurrentGrid.sorting == UIGrid.Sorting.Alphabetic) {
                        comp.name = "0";
                    }
                }
            }

			// The callback sets up each created item and adds its troop's power to combinePower,
			// which is written to the label after ContentFill returns.
			ContentFiller.ContentFill(CurrentGrid.gameObject, itemPrefab, troopItems, troops, (TroopSelectorGridItem troopUI, TroopTemplate troopTemplate) => {
                SetUpGridItem(troopUI, troopTemplate);
                combinePower += TroopUtils.GetTroopPower(troopTemplate);
            });

            // Reposition applies the name-based order once all children exist.
            CurrentGrid.Reposition();
		}

		// With no troops or no grid, both labels show 0.
		if (botTotal != null) {
			botTotal.text = count.ToString();
		}

        if (combinedPower != null) {
            combinedPower.text = combinePower.ToString();
        }

        // Each troop is marked viewed only after its item has already refreshed its badge in
        // Setup, so new-troop badges stay visible for this opening and are gone on the next one.
        if (Session.HasProfile && Session.Instance.Profile.RoosterData != null) {
            foreach (TroopTemplate troop in troops) {
                Session.Instance.Profile.RoosterData.SetTroopViewed(troop.troopUpgradePath_id);
            }
        }
	}

    /// <summary>
    /// The callback runs before the dialog hides or closes, so it can still use the grid, as the
    /// team screen does when it opens the character screen.
    /// </summary>
    private void OnTroopClicked(TroopTemplate obj)
    {
        if (this.onTroopSelected != null)
        {            
            this.onTroopSelected(obj);

            if (this.setsInactiveOnTroopSelected) {
                this.gameObject.SetActive(false);
            }
            else {
                Close();
            }            
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// The argument is null, since the get-more item is set up with no template.
    /// </summary>
    private void OnGetMoreClicked(TroopTemplate obj)
    {
        Close();
        SpaceBridgeDialog.Show();
    }

    /// <summary>
    /// Reports null as the selection to mean no troop. The dialog stays open unless the callback
    /// closes it, as the battle selector's callback does.
    /// </summary>
    private void OnRemoveTroopClicked(TroopTemplate obj) {
        if (this.onTroopSelected != null) {
            this.onTroopSelected(null);
        }
    }

    /// <summary>
    /// If the background scene view does not exist yet, it is built behind a loading transition;
    /// otherwise the screen opens at once. OnDestroy undoes the music switch.
    /// </summary>
    void ShowCharacterScreen(TroopTemplate troop) {
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance == null)
        {
            // Show first a loading screen to avoid any hitch!
            Session.Instance.StartCoroutine(ShowCharacterScreenAsync(troop));
        }
        else
        {
            DoShowCharacterScreen(troop);
        }
        Sound.SwitchMusic(Sound.Music.Spaceship);

    }

    /// <summary>
    /// Ensure must run first so that the handle removal below finds an instance.
    /// </summary>
    void DoShowCharacterScreen(TroopTemplate troop) {
        DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Ensure(Config.Shared.uiConfig.teamScreenBackground, false);
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance != null) {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.RemoveDialogHandle();
        }
        CharacterDialog.Show(troop, this);
    }

    /// <summary>
    /// Runs on Session.Instance rather than on the grid because the team screen deactivates the
    /// grid right after the click, and Unity stops coroutines on inactive objects.
    /// </summary>
    private IEnumerator ShowCharacterScreenAsync(TroopTemplate troop) {
        Transition.Lock transition = Transition.Show(TransitionType.UiScene);
        // One frame passes so the transition can start before loading begins.
        yield return null;

        // Preload all characterdialog data
        yield return CharacterDialog.Preload((totalProgress, smallProgress, message) => {
            Transition.SetProgress(totalProgress);
            Transition.SetText(message);
        });

        // The screen is swapped only once the fade-in has finished; releasing the lock afterwards
        // lets the transition go away.
        while (Transition.State == TranstionState.FadingIn) {
            yield return null;
        }

        DoShowCharacterScreen(troop);
        transition.Release();
    }

    /// <summary>
    /// A dialog destroyed while the profile exists stops receiving upgrade events, and the shared
    /// background view goes with it.
    /// </summary>
    void OnDestroy() {
        if (Session.HasProfile) {
            var profile = Session.Instance.Profile;
            profile.Troops.UpgradeStarted -= TroopUpgradeEvent;
            profile.Troops.UpgradeFinished -= TroopUpgradeEvent;
            profile.Troops.OnTechniqueLevelUpgraded -= TechniqueUpgradeEvent;
        }
        if (DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance) {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.DestroyInstance();
        }
        Sound.SwitchMusic(Sound.Music.Canvas);
    }

   //do upgrades update updates on this dialog
    private void TroopUpgradeEvent(int slotIndex, TroopLevelTO troopLevel) {
        // The slot index is not needed, because the item is found by upgrade path.
        UpdateTroopGridItem(troopLevel);
    }

    private void TechniqueUpgradeEvent(int prevTechLevel, TroopLevelTO troopLevel) {
        // The previous technique level is ignored; only the new level is shown.
        UpdateTroopGridItem(troopLevel);
    }

    /// <summary>
    /// Recomputes the whole power total while walking the items. The item on the upgraded troop's
    /// path is set up again with the new template and counted at its new power, and the rest keep
    /// their current power; e.g. items at 100, 200 and 300, where the 200 troop upgrades to 250,
    /// give 650.
    /// </summary>
    private void UpdateTroopGridItem(TroopLevelTO troopLevel) {
        TroopTemplate template = TroopUtils.GetTemplate(troopLevel);
        // A level that resolves to no template changes nothing.
        if (template == null) {
            return;
        }
        int count = 0;
        foreach (var troopUI in troopItems) {
            TroopTemplate uiTemplate = troopUI.GetTroopTemplate();
            if (uiTemplate != null) {
                if (uiTemplate.troopUpgradePath == template.troopUpgradePath) {
                    SetUpGridItem(troopUI, template);
					count += TroopUtils.GetTroopPower(template);
                }
                else {
					count += TroopUtils.GetTroopPower(uiTemplate);
                }
            }
        }
        if (combinedPower != null) {
            combinedPower.text = count.ToString();
        }
        // Names change with power, so the grid is sorted again.
        if (CurrentGrid != null) {
            CurrentGrid.Reposition();
        }
    }

    /// <summary>
    /// The name is 1000000 minus power as seven digits, so stronger troops come first under
    /// alphabetic sorting: power 2500 gives "0997500" and power 300 gives "0999700". The item is
    /// marked selected only when its template matches selectedTroop.
    /// </summary>
    private void SetUpGridItem(TroopSelectorGridItem troopUI, TroopTemplate troopTemplate) {
        troopUI.Setup(troopTemplate, OnTroopClicked, selectedTroop != null && troopTemplate == selectedTroop);
        troopUI.name = (1000000 - TroopUtils.GetTroopPower(troopTemplate)).ToString("0000000");
    }
}
