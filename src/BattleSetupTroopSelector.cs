/*
 * Runs the pre-battle troop selection dialog. Show creates it and stores optional troop lists, a
 * cost and a recommended power. Start then runs the DoSetup coroutine, which fills in missing data
 * from the session profile, empties or auto-fills the shuttles, binds one ShuttleWidget per
 * shuttle to its 3D troop containers, and finally sets finishedSetup. Until that flag is set,
 * Next, Prev, troop taps and confirmation do nothing. Confirming checks the minimum troop count,
 * return timers and the fill rule, then saves the squad to the profile, raises OnConfirm and
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class BattleSetupTroopSelector : BaseDialog {
	[SerializeField]
	private TroopSelectorSymbol troopSelector;

    /// <summary>
    /// Null unless passed to Show; DoSetup then loads the unlocked troops from the profile and
    /// sorts them by power.
    /// </summary>
    private List<TroopTemplate> troopsAvailable;
    /// <summary>
    /// Null unless passed to Show; DoSetup then loads the profile's shuttles. Each entry pairs by
    /// index with an entry of shuttleWidgets.
    /// </summary>
    private List<TroopShuttle> shuttles;

    public Action OnConfirm;

	public bool SaveToProfile = true;

	public bool Confirmed { get; private set; }

	[SerializeField]
	private List<ShuttleWidget> shuttleWidgets;

    /// <summary>
    /// Index of the one visible shuttle widget. Next and Prev wrap it within shuttleCount, and
    /// Handle3DTroopTap reads it.
    /// </summary>
    private int shuttleIndex = 0;
    /// <summary>
    /// Set to shuttles.Count near the end of DoSetup; until then it stays 1.
    /// </summary>
    private int shuttleCount = 1;
    /// <summary>
    /// Guards the public actions, which would otherwise touch widgets that DoSetup has not bound
    /// yet.
    /// </summary>
    private bool finishedSetup;

    [SerializeField]
    private ResourceAmountSymbol costToBattle;

    [SerializeField]
    private string confirmKey;

    [SerializeField]
    private string battleKey;

    [SerializeField]
    private LabelSymbol buttonLabel;

    [SerializeField]
    private UILabel currentSquadPowerText;

    [SerializeField]
    private NumberTickerLabel currentSquadPowerValue;

    [SerializeField]
    private UILabel desiredSquadPowerText;

    [SerializeField]
    private NumberTickerLabel desiredSquadPowerValue;

    /// <summary>
    /// Recommended squad power from Show; zero means no recommendation.
    /// </summary>
    private int desiredPower = 0;

    protected override void Start() {	  
		base.Start();
		
		Setup();
	}

	private void Setup() {
		StartCoroutine(DoSetup());
	}

	/// <summary>
	/// Holds a UI-scene transition until the dialog is fully built. The lock is released only after
	/// the widgets are bound, just before finishedSetup turns true.
	/// </summary>
	private IEnumerator DoSetup() {
		Transition.Lock tlock = Transition.Show(TransitionType.UiScene);
		yield return null;
		// Waits out the fade-in so that the setup below runs behind a covered screen.
		while (Transition.State == TranstionState.FadingIn) {
			yield return null;
		}

        if (currentSquadPowerText != null)
        {
            currentSquadPowerText.text = Lang.Tran("troopSelectCurrentPower", "Current Squad Power");
        }

        // The recommended-power labels are filled only when a recommendation above zero was given.
        if (this.desiredPower > 0)
        {
            if (desiredSquadPowerText != null)
            {
                desiredSquadPowerText.text = Lang.Tran("troopSelectRecommendedPower", "Recommended Squad Power");
            }

            if (desiredSquadPowerValue != null)
            {
                desiredSquadPowerValue.SetValue(this.desiredPower, true);
            }
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(desiredSquadPowerValue);
            GameObjectUtils.SetActiveIfExists(desiredSquadPowerText);
        }

        if (currentSquadPowerValue != null)
        {
            if (this.desiredPower > 0)
            {
                // Gives the ticker a target so it can compare the current power against the
                // recommendation.
                currentSquadPowerValue.SetDesiredValue(this.desiredPower);
            }

            // The widgets are not bound yet at this point, so this sum reflects their prefab
            // state. It is computed again once the shuttles are set up.
            currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), true);     
        }

        if (troopsAvailable == null) {
            troopsAvailable = Session.Instance.InitUserProfile().Troops.GetTroopsUnlocked();
        }
        // Shuttles passed in through Show are used as they are. Only shuttles loaded here are
        // emptied or auto-filled.
        if (shuttles == null) {
            shuttles = Session.Instance.InitUserProfile().Troops.GetShuttles();

            if (TroopShuttle.ShouldEmptyShuttles())
            {
                foreach (TroopShuttle shuttle in shuttles)
                {
                    shuttle.ClearTroops();
                }
            }
            else if (TroopShuttle.ShouldFillShuttles())
            {
                foreach (TroopShuttle shuttle in shuttles)
                {
                    var troops = Session.Instance.InitUserProfile().Troops;
                    if (troops != null)
                    {
                        // Fills each shuttle with the highest-level troop it can still take,
                        // checked against all shuttles. It stops when the shuttle is full or no
                        // candidate remains.
                        while (!shuttle.IsFull())
                        {
                            TroopTemplate troop = shuttle.FindHighestLevelAvailableTroop(troops, shuttles);
                            if (troop == null)
                            {
                                break;
                            }

                            shuttle.AddTroop(troop, troops.GetTechniqueLevelForTemplate(troop));
                        }
                    }
                }
            }
        }

        if (Session.HasProfile)
        {
            UserProfile profile = Session.Instance.Profile;
            if (shuttles != null && profile != null)
            {
                foreach (TroopShuttle shuttle in shuttles)
                {
                    List<TroopTemplate> troops = shuttle.GetTroops();
                    // Troops to swap are gathered first and swapped afterwards, so the shuttle's
                    // troop list is never changed while it is being iterated.
                    List<TroopTemplate> troopsToRemove = new List<TroopTemplate>();

                    foreach (TroopTemplate troop in troops)
                    {
                        if (!profile.Troops.IsAvailableForBattle(troop, true)) {
                            troopsToRemove.Add(troop);
                        }
                    }

                    foreach (TroopTemplate troop in troopsToRemove)
                    {
                        shuttle.SwapOutUnavailableTroop(troop, profile.Troops, this.shuttles);
                    }
                }
            }   

            var playerTroops = profile.Troops;
            if (playerTroops != null)
            {
                // Sorts in descending power: the comparer subtracts a's power from b's. For
                // example, powers 50 and 80 give 80 - 50 = 30 > 0, so the 80-power troop comes
                // first. Null entries compare as equal.
                troopsAvailable.Sort((a, b) =>
                {
                    if (a == null || b == null)
                    {
                        return 0;
                    }
                    int aPower = TroopUtils.GetTroopPower(b, playerTroops.GetTechniqueLevelForTemplate(b));
                    int bPower = TroopUtils.GetTroopPower(a, playerTroops.GetTechniqueLevelForTemplate(a));
                    return aPower - bPower;
                });
            } 
        }
			
        if (troopSelector != null) {
            troopSelector.Setup(troopsAvailable);
            // Taps still reach HandleTroopTap through the event below, even with Selectable set to
            // false.
            troopSelector.Selectable = false;

            troopSelector.HandleTroopTap += HandleTroopTap;
        }

        // Loads the background scene prefab and ensures its TroopSelectView exists, because the
        // loop below asks it for 3D troop containers.
        yield return ResourceLoader.Instance.LoadAsync(Config.Shared.uiConfig.TroopSelectViewPrefab_id, (prefab)=>
        {
            DialogBackgroundSceneView<TroopSelectView>.Ensure(prefab as GameObject); //Useless call to force this to init early.
        });
        yield return null;

        // Set up the shuttle 3D models
        int i = 0;
        foreach (ShuttleWidget shuttleWidget in shuttleWidgets)
        {
            // Widgets beyond the shuttle count get no shuttle but are still hidden and bound to
            // containers.
            if(i < shuttles.Count)
                shuttleWidget.Setup(shuttles[i], troopSelector);

            // Only the first widget starts visible, which matches shuttleIndex 0.
            shuttleWidget.gameObject.SetActive(i == 0);
            int slotCount = shuttleWidget.TroopSlots.Count;
            // The background view is set up once per widget with that widget's slot count. Slot j
            // is then bound to container j of the active list, so the list needs at least
            // slotCount entries.
            DialogBackgroundSceneView<TroopSelectView>.Instance.SetUp(slotCount);
            List<Troop3DContainer> containers = DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers();
            for(int j = 0; j < slotCount; j++)
            {
                ShuttleTroopSlot slot = shuttleWidget.TroopSlots[j];
                slot.SetTroop3DContainer(containers[j]);
                // Tapping a slot's 3D troop opens the troop grid for that slot.
                slot.ShuttleTroopChanged += Handle3DTroopTap;
            }
            i++;
        }
        shuttleCount = shuttles.Count;

        if (currentSquadPowerValue != null)
        {
            currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), true);
        }

        if (troopSelector != null)
        {
            // Passes every slot of every widget, hidden ones included, so troops already placed in
            // any shuttle can be shown as unavailable.
            troopSelector.WatchSlotsToMakeUnavailable(shuttleWidgets.SelectMany(sw => sw.TroopSlots).ToList());
        }

        tlock.Release();

		finishedSetup = true;

		Analytics.ReportTroopsAvailable(troopsAvailable);
    }

    /// <summary>
    /// Adds up offensivePower over every slot of every widget, visible or not. For example, slots
    /// holding 120 and 80 power with one empty slot give 200.
    /// </summary>
    private int CalculateCurrentSquadPower()
    {
        int val = 0;
        foreach (ShuttleWidget widget in shuttleWidgets)
        {
            if (widget != null)
            {
                foreach(ShuttleTroopSlot slot in widget.TroopSlots)
                {
                    TroopTemplate troop = slot.TroopTemplate;
                    if (troop != null)
                    {
                        val += troop.offensivePower;
                    }
                }
            }
        }

        return val;
    }

    /// <summary>
    /// Cycles forward and shows only the widget at the new index. With shuttleCount 3, index 2
    /// wraps to 0.
    /// </summary>
    public void Next()
    {
        if (finishedSetup)
        {
            shuttleIndex++;
            if (shuttleIndex >= shuttleCount)
            {
                shuttleIndex = 0;
            }

            int i = 0;
            foreach (ShuttleWidget widget in shuttleWidgets)
            {
                widget.gameObject.SetActive(i == shuttleIndex);
                i++;
            }
        }
    }

    /// <summary>
    /// Cycles backward. With shuttleCount 3, index 0 wraps to 2.
    /// </summary>
    public void Prev()
    {
        if (finishedSetup)
        {
            shuttleIndex--;
            if (shuttleIndex < 0)
            {
                shuttleIndex = shuttleCount - 1;
            }

            int i = 0;
            foreach (ShuttleWidget widget in shuttleWidgets)
            {
                widget.gameObject.SetActive(i == shuttleIndex);
                i++;
            }
        }
    }

	public void OnDestroy()
	{
		if(Session.Exists)
		{
			UserProfile profile = Session.Instance.Profile;
			if(profile!=null)
			{
				// Compared with the list this dialog showed. Equal counts mean the player has now
				// seen every troop.
				List<TroopTemplate> availableTroops = profile.Troops.GetTroopsAvailableForBattle();

				if( troopsAvailable!=null &&
					availableTroops!=null &&
					troopsAvailable.Count == availableTroops.Count)
				{
					//No new troops have been acquired since the screen has been shown, update the count so that the notification bubble goes away
						RoosterUtils.SetCountAndCurrentTime(RoosterType.TroopsAvailableCount, troopsAvailable.Count, RoosterType.TroopsViewTime);
				}
			}
		}
	}


	/// <summary>
	/// Clears every shuttle in the setup, then fills them from the widgets paired by index, up to
	/// the shorter of the two lists. Shuttles with no widget stay empty.
	/// </summary>
	public void PopulateToBattleWorldSetup(WorldSetup setup) {
        foreach (TroopShuttle troopShuttle in setup.Shuttles)
        {
            troopShuttle.ClearTroops();
        }

        for (int i = 0; i < shuttleWidgets.Count && i < setup.Shuttles.Count; i++)
        {
            shuttleWidgets[i].PopulateToShuttle(setup.Shuttles[i]);
        }
	}

	public override void Close() {
		base.Close();
	}

	/// <summary>
	/// Saves the troops of all widgets, in widget order, as the profile's battle setup unless
	/// SaveToProfile is off. OnConfirm runs either way.
	/// </summary>
	private void ConfirmSelection() {
        if (finishedSetup)
        {
            if (SaveToProfile)
            {
                UserProfile profile = Session.Instance.Profile;

                BattleSetupTO setup = profile.Troops.BattleSetup;
                List<BattleTroopTO> troops = new List<BattleTroopTO>();
                foreach (ShuttleWidget widget in shuttleWidgets)
                {
                    troops.AddRange(widget.GetBattleTroops());
                }
                // Replaces the whole troop array of the stored setup, so slots left empty are not
                // saved.
                setup.troops = troops.ToArray();

                profile.Troops.SaveBattleSetup(setup, true);
                profile.Troops.ChangedSquadSelection();
            }

            if (OnConfirm != null)
            {
                OnConfirm();
            }
        }
	}

	public void ConfirmSelectionIfLegal() {
        if (finishedSetup)
        {
            // Starts false, so an empty widget list leaves it false and the empty-shuttle message
            // is shown.
            int minimumTroopRequired = GameFeatures.Instance.Battle_MinimumTroopsAllowed;
            bool hasEnoughTroops = false;

               // Any widget with at least the minimum troop count makes the result true.
               foreach (ShuttleWidget widget in shuttleWidgets) {
                hasEnoughTroops = hasEnoughTroops || widget.GetBattleTroops().Count >= minimumTroopRequired;
            }

            // A single troop still on its return timer blocks launching. Its reason is added to
            // the message and hasEnoughTroops is reset.
            if (hasEnoughTroops && TroopReturnTimePrototype.IsReturnTimeEnabled())
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(Lang.Tran("troops_return_time_not_met", "You can not go to battle as some of your troops are still returning"));
                foreach (ShuttleWidget widget in shuttleWidgets)
                {
                    foreach (BattleTroopTO troop in widget.GetBattleTroops())
                    {
                        TroopTemplate troopTemplate = Config.Shared.GetTroopById(troop.troopConfigId);
                        if (troopTemplate != null && troopTemplate.troopUpgradePath != null && !TroopReturnTimePrototype.CanTroopBeUsed(troopTemplate.troopUpgradePath))
                        {
                            builder.AppendLine(TroopReturnTimePrototype.GetTroopUnavailableReasonString(troopTemplate.troopUpgradePath));
                            hasEnoughTroops = false;
                        }
                    }
                }

                if (!hasEnoughTroops)
                {

                    BasicDialog.Show(builder.ToString());
                    return;
                }
            }

            // With forced filling on, launching is refused while empty slots remain and unused
            // available troops could fill them.
            if (hasEnoughTroops && ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ForceUserToFillShuttle))
            {
                int numberOfEmptyShuttleSlots = 0;
                foreach (ShuttleWidget shuttle in shuttleWidgets)
                {
                    foreach (ShuttleTroopSlot slot in shuttle.TroopSlots)
                    {
                        if (!slot.HasTroop())
                        {
                            numberOfEmptyShuttleSlots++;
                        }
                    }
                }

                if (numberOfEmptyShuttleSlots > 0)
                {
                    UserProfile profile = Session.Instance.Profile;
                    PlayerTroops troops = profile.Troops;
                    // Counts the available troops whose identity matches no troop in any shuttle.
                    List<TroopTemplate> troopsAvailableForBattle = troops.GetTroopsAvailableForBattle();

                    //now find how many available troops are unused
                    int numberTroopsUnused = 0;
                    foreach (TroopTemplate possibleTroop in troopsAvailableForBattle)
                    {
                        bool isAvailable = true;
                        foreach (TroopShuttle shuttle in shuttles)
                        {
                            foreach (TroopTemplate troop in shuttle.GetTroops())
                            {
                                if (troop.troopUpgradePath.troopIdentity == possibleTroop.troopUpgradePath.troopIdentity)
                                {
                                    isAvailable = false;
                                    break;
                                }
                            }
                        }

                        if (isAvailable)
                        {
                            numberTroopsUnused++;
                        }
                    }

                    //lastly, see how many available spots
                    if (numberOfEmptyShuttleSlots > numberTroopsUnused)
                    {
                        numberOfEmptyShuttleSlots = numberTroopsUnused;
                    }
                }

                if (numberOfEmptyShuttleSlots > 0)
                {
                    if (numberOfEmptyShuttleSlots == 1)
                    {
                        BasicDialog.Show(Lang.Tran("troop-shuttle-not-filled-singular", "You need to add another troop to the shuttle before you can launch"));
                    }
                    else
                    {
                        BasicDialog.Show(Lang.Tran("troop-shuttle-not-filled-plural", new Dictionary<string, string>() {
                            { "quantity", numberOfEmptyShuttleSlots.ToString()}
                        },"You need to add another [quantity] more troops to the shuttle before you can launch"));

                    }
                    return;
                }
            }

            // Confirmed is set only after the save and the OnConfirm callback, and only then is
            // the dialog closed.
            if (hasEnoughTroops)
            {
                ConfirmSelection();

                Confirmed = true;

                Close();
            }
            else
            {
                string emptyShuttleMessage = "troop-empty-shuttle";
                BasicDialog.Show(Lang.Tran(emptyShuttleMessage, new Dictionary<string, string>() {
                    {"quantity", minimumTroopRequired.ToString()}
                }));
            }
        }
	}

    /// <summary>
    /// Opens the troop grid for one slot of the visible shuttle. The other filled slots of that
    /// shuttle are marked occupied. The tapped slot is left out, so its own troop stays selectable.
    /// </summary>
    private void Handle3DTroopTap(ShuttleTroopSlot troopSlot)
    {
        // Need to filter out the troops that are currently in visible shuttles, and pass it in to TroopSelectorGrid
        // so we can show the occupied state for those troops in the list.
        List<TroopTemplate> occupiedTroops = new List<TroopTemplate>();
        TroopTemplate currentTroop = troopSlot.TroopTemplate;
        ShuttleWidget sw = shuttleWidgets[shuttleIndex];
        int ts = sw.TroopSlots.Count;

        for (int i = 0; i < ts; i++)
        {
            ShuttleTroopSlot slot = sw.TroopSlots[i];
            if (slot != troopSlot)
            {
                if (slot.HasTroop())
                {
                    occupiedTroops.Add(slot.TroopTemplate);
                }
            }
        }

        // When the player picks a troop, the callback fills the slot and refreshes the power
        // ticker.
        TroopSelectorGrid.ShowForBattleTroopSelector(delegate (TroopTemplate troop)
        {
            troopSlot.SetTroop(troop);
            if (currentSquadPowerValue != null)
            {
                currentSquadPowerValue.SetValue(CalculateCurrentSquadPower());
            }
        }, currentTroop, occupiedTroops);
    }

    /// <summary>
    /// Toggles a troop from the list. If any slot in any shuttle already holds it (by reference),
    /// that slot is emptied. Otherwise the troop goes into the first empty slot of the first
    /// widget, if there is one.
    /// </summary>
    private void HandleTroopTap(TroopTemplate troop)
    {
        if (finishedSetup)
        {
            //for each shuttle...
            PlayerTroops playerTroops = Session.Instance.Profile.Troops;
            if (playerTroops.IsAvailableForBattle(troop))
            {
                // A troop still on its return timer cannot be placed, and the power ticker is not
                // refreshed in that case.
                if (TroopReturnTimePrototype.IsReturnTimeEnabled() && !TroopReturnTimePrototype.CanTroopBeUsed(troop.troopUpgradePath))
                {
                    return;
                }

                foreach (ShuttleWidget widget in shuttleWidgets) {
                    foreach (ShuttleTroopSlot slot in widget.TroopSlots) {
                        if (slot.TroopTemplate == troop) {
                            slot.SetTroop(null);
                            return;
                        }
                    }
                }

                ShuttleWidget shuttleWidget = shuttleWidgets.FirstOrDefault();
                if (shuttleWidget != null)
                {
                    ShuttleTroopSlot shuttleTroopSlot = shuttleWidget.TroopSlots.FirstOrDefault(ts => ts.TroopTemplate == null);
                    if (shuttleTroopSlot != null)
                    {
                        shuttleTroopSlot.SetTroop(troop);
                    }
                }
            }
        }

        // Runs even before setup finishes, whenever the early return above was not taken.
        if (currentSquadPowerValue != null)
        {
            currentSquadPowerValue.SetValue(this.CalculateCurrentSquadPower());
        }
	}

    ///<summary>
    ///Displays this dialog with the provided parameters
    ///</summary>
    public static BattleSetupTroopSelector Show(List<TroopTemplate> troopsAvailable = null, List<TroopShuttle> shuttles = null, Resource costToBattle = null, int recommendedPower = 0) {
		UnityEngine.Object prefab = ResourceLoader.Instance.Load("UI/TroopSelectDialog"); 
		// The fields are assigned right after the dialog is added and before Start runs DoSetup,
		// which reads them. Null lists make DoSetup load them from the profile.
		BattleSetupTroopSelector d = RootUI.AddDialogPrefab<BattleSetupTroopSelector>(prefab);
        d.troopsAvailable = troopsAvailable;
        d.shuttles = shuttles;
        d.SetCostToBattle(costToBattle);
        d.desiredPower = recommendedPower;
        return d;
	}

    protected override string GetTrackingAppFunnelPage()
    {
        return "canvas_browse_troop";
    }
    public override void CloseFromBackground()
    {
    }

    /// <summary>
    /// A null cost chooses confirmKey for the button label; any cost chooses battleKey.
    /// </summary>
    public void SetCostToBattle(Resource battleCost)
    {
        if (costToBattle != null)
        {
            costToBattle.SetCost(battleCost, false);
        }

        if (buttonLabel != null)
        {
            buttonLabel.SetText(Lang.Tran(battleCost == null ? confirmKey : battleKey), 0);
        }
    }

    /// <summary>
    /// Blurs the shared background scene while the dialog is active and restores it when the dialog
    /// is disabled, if the view exists.
    /// </summary>
    void OnEnable()
    {
        if (DialogBackgroundSceneView<TroopSelectView>.Instance != null)
        {
            DialogBackgroundSceneView<TroopSelectView>.Instance.BlurIn();
        }
    }

    void OnDisable()
    {
        if (DialogBackgroundSceneView<TroopSelectView>.Instance != null)
        {
            DialogBackgroundSceneView<TroopSelectView>.Instance.BlurOut();
        }
    }
}
