/*
 * Builds the shop screen and the item tiles inside a category. ShopDialog loads and caches its
 * prefab and chooses the categories to show. When the IAP-disable feature flag resolves true, it
 * keeps only categories that have at least one item that is neither an in-app bundle nor a
 * timeline. It then fills category tiles, either in pre-placed slots or in a grid, and pushes an
 * in-shop context that is removed on close. ShopCategoryDialogItem configures one tile from a
 * ShopCategoryItem according to which of its fields is set, checking them in the same order in
 * Setup, in the highlight key and in DoClick; a click routes to the matching HandlePurchase
 * overload. Scheduled items subscribe to profile purchase events and recheck their cooldown every
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

public class ShopCategoryDialogItem : MonoBehaviour
{
	public PortraitPanelSymbol Portrait;
    public MultiCostButton CostButton;
    public ResourceAmountSymbol FirstResourceAward;

    [SerializeField] private GameObject unavailableContainer;
    [SerializeField] private UILabel unavailableReasonLabel;
    [SerializeField] private UILabel numberBuiltLabel;
    public ActionHighlightUi Highlight;
    public GameObject CooldownOverlay;
    public GameObject CountdownOverlay;
    public GameObject CalloutContainer;
    public UILabel CalloutLabel;
    public RoosterSymbol Rooster;

    /// <summary>
    /// Captured from the background on the first Setup that has one, so later Setups can restore
    /// the atlas the tile started with; it stays null until then.
    /// </summary>
    private UIAtlas originalBackgroundAtlas = null;

    [SerializeField] private GameObject countdownContainer;
    [SerializeField] private UISprite background;
    [SerializeField] private Countdown countdownClock;

    private ShopCategoryItem containedItem;
    private BaseDialog parentDialog;

    /// <summary>
    /// Unix timestamp of the last purchase, cached by ProcessScheduledItem. Null means it has not
    /// been read, or none was found, so the next ProcessScheduledItem asks the profile again. Setup
    /// and OnPurchased clear it.
    /// </summary>
    private long? scheduledItemLastPurchaseTime = null;

    /// <summary>
    /// Falls back to the first ActionHighlightUi among the children when none is assigned in the
    /// inspector.
    /// </summary>
    void Awake() {
        if (Highlight == null) {
            Highlight = GetComponentInChildren<ActionHighlightUi>();
        }
    }

    /// <summary>
    /// May run more than once on the same tile, so every visual state set for a previous item is
    /// reset first: the built-count text, the cached purchase time, the grayscale, the rooster, the
    /// unavailable panel and the price button's requirement.
    /// </summary>
    public void Setup(BaseDialog topDialog, ShopCategoryItem item)
    {
        parentDialog = topDialog;
        containedItem = item;

        // Taken only once, so the restore below puts back the tile's first atlas rather than
        // whatever a previous item left.
        if (originalBackgroundAtlas == null && background != null) {
            originalBackgroundAtlas = background.atlas;
        }

        if (numberBuiltLabel)
            numberBuiltLabel.text = string.Empty;

        scheduledItemLastPurchaseTime = null;

        // Everything from here to the highlight block needs a Portrait; without one only the
        // highlight key is set.
        if (Portrait != null)
        {
            GameObjectUtils.SetActiveIfExists(Rooster, false);
            GameObjectUtils.SetActiveIfExists(unavailableContainer, false);

            RequirementSymbol priceRequirement = Portrait.MultiButton != null ? Portrait.MultiButton.GetComponent<RequirementSymbol>() : null;
            if (priceRequirement != null)
                priceRequirement.ResetRequirements();

			if (Portrait.ScalingSprite)
				UIUtils.CleanGrayscale(Portrait.ScalingSprite);

            if (background) {
                UIUtils.CleanGrayscale(background);
                background.atlas = originalBackgroundAtlas;
            }
					
	        if (Portrait.ScalingSprite)
               
				Portrait.ScalingSprite.Mode = item.scaleToFit ? UIScalingSprite.ScalingMode.Fit : UIScalingSprite.ScalingMode.Scale;

            // The first non-null field wins, so an item with several fields set is treated as the
            // earliest kind in this order; the highlight block and DoClick use the same order.
            if (item.building != null)
            {
                SetupBuilding(item);
            }
            else if (item.resourceBundle != null)
            {
                Portrait.SetTemplate(item.resourceBundle);
                SetupBundle(item.resourceBundle);
            }
            else if (item.chest != null)
            {
                SetupBundle(item.chest);
            }
            else if (item.inAppPurchaseBundle != null)
            {
                // A plain in-app bundle passes a null timeline, which hides the countdown
                // container and both overlays.
                SetupTimelineAndBundle(null, item.inAppPurchaseBundle);
            }
            else if (item.inAppPurchaseTimeline != null)
            {
                // Timeline state comes from the player's profile rather than the config item; when
                // its current Bundle is null, SetupTimelineAndBundle deactivates the whole tile.
                UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(item.inAppPurchaseTimeline.id);
                SetupTimelineAndBundle(timeline, timeline.Bundle);
            }
            else
            {
                Logger.ErrorCh(LogChannel.Config, "Unknown shop item");
            }

            // The subscription lets OnPurchased refresh the cooldown when this item is bought
            // elsewhere; OnDestroy removes it.
            if (IsScheduled() && Session.Instance.Profile != null) {
                Session.Instance.Profile.ScheduledItems.OnScheduledItemPurchased += OnPurchased;
                ProcessScheduledItem();
            }

            // Both button kinds end in DoClick through ButtonClicked.
            if (Portrait.Button != null)
                Portrait.Button.ResetOnClick(ButtonClicked);

            if (Portrait.MultiButton != null)
            {
                Portrait.MultiButton.ResetOnClick(ButtonClicked);

                var requirement = Portrait.MultiButton.GetComponent<RequirementSymbol>();
                // Only buildings attach a requirement predicate to the price button; for other
                // kinds the requirement stays as reset above or as set by ProcessScheduledItem.
                if (requirement != null && item.building != null)
                {
                    var predicate = Requirements.GetBuildingPredicate(item.building, Session.Instance.Profile, true);
                    if (predicate != null)
                    {
                        requirement.SetRequirements(predicate, true, true);
                    }
                }
            }
        }

        if (Highlight != null)
        {
            // The key uses the same precedence as the setup branches above.
            if (item.building != null)
            {
                Highlight.SetHighlightKey(item.building.id);
            }
            else if (item.resourceBundle != null)
            {
                Highlight.SetHighlightKey(item.resourceBundle.id);
            }
            else if (item.chest != null)
            {
                Highlight.SetHighlightKey(item.chest.id);
            }
            else if (item.inAppPurchaseBundle != null)
            {
                Highlight.SetHighlightKey(item.inAppPurchaseBundle_id);
            }
            else if (item.inAppPurchaseTimeline != null)
            {
                UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(item.inAppPurchaseTimeline.id);
                // A timeline with a current bundle is keyed by that bundle's id, otherwise by the
                // timeline template's id.
                if (timeline.Bundle != null)
                {
                    Highlight.SetHighlightKey(timeline.Bundle.id);
                }
                else
                {
                    Highlight.SetHighlightKey(timeline.Template.id);
                }
            }
            else
            {
                Logger.ErrorCh(LogChannel.Config, "Unknown shop item highlight");
            }
        }
    }

    private void ButtonClicked(ButtonSymbol button)
    {
        DoClick();
    }

    /// <summary>
    /// Does nothing until Setup has supplied an item and a dialog, and also while a scheduled item
    /// is not ready in the profile.
    /// </summary>
    public void DoClick()
    {
        if (containedItem == null || parentDialog == null || (IsScheduled() && !Session.Instance.Profile.ScheduledItems.IsItemReady(containedItem)))
        {
            return;
        }

        if (containedItem.building != null)
        {
            HandlePurchase(parentDialog, containedItem.building);
        }
        else if (containedItem.resourceBundle != null)
        {
            HandlePurchase(parentDialog, containedItem.resourceBundle);
        }
        else if (containedItem.chest != null)
        {
            HandlePurchase(parentDialog, containedItem.chest, containedItem.itemId);
        }
        else if (containedItem.inAppPurchaseBundle != null)
        {
            // Passes the portrait's InAppPurchaseBundle rather than the field on containedItem.
            HandlePurchase(parentDialog, Portrait.InAppPurchaseBundle);
        }
        else if (containedItem.inAppPurchaseTimeline != null)
        {
            UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(containedItem.inAppPurchaseTimeline.id);
            // Only a timeline that is InProgress and has a bundle opens the fullscreen bundle
            // dialog; in every other state a click does nothing.
            if (timeline != null && timeline.StepStatus == TimelineStatusTO.Status.InProgress && timeline.Bundle != null)
            {
                InAppPurchaseTimelineStepBundle step = timeline.StepTemplate as InAppPurchaseTimelineStepBundle;
                FullscreenBundleDialog.ShowInProgress(timeline, step, timeline.Template.id, "shop");
            }
        }
        else
        {
            Logger.ErrorCh(LogChannel.Config, "Unknown shop item");
        }
    }

    #region Item specific things

    /// <summary>
    /// Evaluates the building's requirements against the profile. With DeviceSettings.SkipReqs, the
    /// result is replaced by evaluating no predicate.
    /// </summary>
    private void SetupBuilding(ShopCategoryItem item)
    {
        GameObjectUtils.SetActiveIfExists(Rooster, true);

        var profile = Session.Instance.Profile;
        var context = new RequirementContext(profile, item.building);
        var result = Requirements.EvalBuilding(context);

        if (DeviceSettings.SkipReqs)
        {
            result = Requirements.Eval(null);
        }

        // Counts as available when only cost-related requirements fail, so the portrait is not
        // marked unavailable and the button stays enabled. SetAvailable still grays the art,
        // because it looks only at Passed.
        bool isAvailable = result.Passed || result.IsCostRelatedRequirementOnly();

        SetAvailable(result);
        Portrait.SetTemplate(item.building, 1, false, isAvailable == false);
        if (numberBuiltLabel) {
            // The limit is read from maximumPerCastleLevel at the player's castle level through
            // ElementAtClamped. For example, 2 built with a limit of 3 yields "number-of-number"
            // with Numerator 2 and Denominator 3.
            int numberOfBuildings = TileWorldUtils.CountBuildingsByUpgradePath(profile.World, item.building.buildingUpgradePath.id);
            int buildingLimit = item.building.buildingUpgradePath.maximumPerCastleLevel.ElementAtClamped(profile.CastleLevel);

            numberBuiltLabel.text = Lang.Tran(
                "number-of-number",
                new Dictionary<string, string>()
                {
                    { "Numerator", numberOfBuildings.ToString() },
                    { "Denominator", buildingLimit.ToString() }
                }
            );
        }

        if (Rooster != null) {
            // Gives 0 when every cost is Premium, which includes an empty cost list because All is
            // true on an empty sequence. Otherwise it gives 1 when available and 0 when not.
            Rooster.SetRoosterFormula(() => item.building.costs.All(c => c.type == ResourceType.Premium) ? 0 : (isAvailable ? 1 : 0));
        }
    }

    /// <summary>
    /// Clears the portrait label's second text slot.
    /// </summary>
    private void BlankDescription()
    {
        var labelSymbol = Portrait.GetComponent<LabelSymbol>();
        if (labelSymbol)
        {
            labelSymbol.SetText2(string.Empty);
        }
    }

    /// <summary>
    /// The third text is cleared first so a previous item's amount does not remain. It is filled
    /// only for a positive absoluteAmount, while the award symbol is set for any nonzero amount.
    /// </summary>
    private void SetupBundle(ResourceBundle resourceBundle)
    {
        var labelSymbol = Portrait.GetComponent<LabelSymbol>();
        if (labelSymbol)
        {
            labelSymbol.SetText3(string.Empty);
            if (resourceBundle.absoluteAmount > 0)
            {
                labelSymbol.SetText3(WolfLang.String(resourceBundle.type, resourceBundle.absoluteAmount));
            }
        }

        if (FirstResourceAward && resourceBundle.absoluteAmount != 0)
        {
            FirstResourceAward.SetType(resourceBundle.type);
            FirstResourceAward.SetAmount(resourceBundle.absoluteAmount);
        }
    }

    /// <summary>
    /// Chests show only the portrait template; the third text is blanked so an earlier bundle
    /// amount does not remain.
    /// </summary>
    private void SetupBundle(ShopChestItem item)
    {
        Portrait.SetTemplate(item);

        var labelSymbol = Portrait.GetComponent<LabelSymbol>();
        if (labelSymbol)
        {
            labelSymbol.SetText3(string.Empty);
        }
    }

    /// <summary>
    /// Drives the countdown from the timeline. The container shows only when a next event exists
    /// and the step is Countdown or InProgress. The cooldown overlay shows for Cooldown and the
    /// countdown overlay for Countdown.
    /// </summary>
    private void SetupTimelineAndBundle(UserTimeline timeline, InAppPurchaseBundle bundle)
    {
        if (countdownContainer)
        {
            var shouldShow = timeline != null && timeline.NextEvent != null && (timeline.StepStatus == TimelineStatusTO.Status.Countdown || timeline.StepStatus == TimelineStatusTO.Status.InProgress);
            countdownContainer.SetActive(shouldShow);

            if (countdownClock)
            {
                if (shouldShow)
                {
                    countdownClock.SetTargetTime(timeline.NextEvent.Value);
                }
            }
        }

        if (CooldownOverlay)
        {
            CooldownOverlay.SetActive(timeline != null && timeline.StepStatus == TimelineStatusTO.Status.Cooldown);
        }

        if (CountdownOverlay)
        {
            CountdownOverlay.SetActive(timeline != null && timeline.StepStatus == TimelineStatusTO.Status.Countdown);
        }

        bool enabled = bundle != null;
        // A null bundle deactivates the whole tile; a later Setup that reaches here with a bundle
        // activates it again.
        gameObject.SetActive(enabled);

        if (enabled)
        {
            Portrait.SetTemplate(bundle);

            var calloutText = Lang.Tran(bundle.calloutText);

            if (CalloutContainer)
            {
                // The callout shows only when the translated callout text is non-empty.
                CalloutContainer.SetActive(!string.IsNullOrEmpty(calloutText));
            }

            if (CalloutLabel)
            {
                PopulateUtil.Populate(CalloutLabel, calloutText);
            }

            if (FirstResourceAward)
            {
                // Only the first CurrencyReward among the bundle items is shown; items with other
                // reward types are skipped.
                foreach (var item in bundle.items)
                {
                    CurrencyReward currReward = item.reward as CurrencyReward;
                    if (currReward != null)
                    {
                        FirstResourceAward.SetCost(currReward.resource);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grays the art only on failure, and only when a ScalingSprite exists, since the background
    /// gray is nested inside that check. The button stays enabled for cost-only failures, and the
    /// reason label is filled only when the requirement fails.
    /// </summary>
    private void SetAvailable(Requirements.EvalResult result)
    {
        bool available = result.Passed;
        if (Portrait.ScalingSprite != null && !available)
        {
			UIUtils.Grayscale(Portrait.ScalingSprite);

			if (background)
				UIUtils.Grayscale(background);
        }

        GameObjectUtils.SetActiveIfExists(unavailableContainer, !available);

        if (Portrait.Button != null)
        {
            Portrait.Button.Enabled = result.Passed || result.IsCostRelatedRequirementOnly();
        }

        if (!available && unavailableReasonLabel)
        {
            PopulateUtil.Populate(unavailableReasonLabel, result.GetShortMessage());
        }
    }

    #endregion

    #region Stifled

    /// <summary>
    /// World is read before the requirement action, so the callback places the building into the
    /// world that was current at click time. On success, a free tile near the ground point under
    /// the screen center is searched; a negative coordinate means nothing fits, and a message is
    /// shown instead of placement.
    /// </summary>
    private static void HandlePurchase(BaseDialog topDialog, BuildingTemplate building)
    {
        var world = WorldView.Current.World;

        TrackEvent(building.id);

        Requirements.Act(building, delegate(RequirementActionResult result)
        {
            if (result.Success)
            {
                Vector3 groundPoint = WorldView.Current.GetGroundPointFromScreenCenter();

                TilePosition best = TileWorldUtils.FindFreeSpaceToFit(world, groundPoint, building);
                if (best.x >= 0 && best.y >= 0)
                {
                    WorldEditor editor = world.Editor;
                    editor.StartPlacement(building, best);

                    if (topDialog != null)
                    {
                        // The dialog closes only after placement has started, so a failed search
                        // leaves the shop open.
                        topDialog.Close();
                    }
                }
				else {
					BasicDialog.Show(Lang.Tran("buy-building-no-space", "You do not have enough space to build this"));
				}
            }

            // Inactive dialogs are destroyed after any outcome except cancellation, including when
            // no space was found.
            if (!result.Cancelled)
                RootUI.Instance.DestroyAllInactiveDialogs();

        }, 1);
    }

    /// <summary>
    /// Acts on the bundle's spend resource first. Only on success does it ask the player to
    /// confirm, and only "yes" enqueues BuyResourceCommand, closes the dialog and clears inactive
    /// dialogs; "no" does nothing.
    /// </summary>
    private static void HandlePurchase(BaseDialog topDialog, ResourceBundle bundle)
    {
        Resource costResource = bundle.GetSpendResource();
        TrackEvent(bundle.id);

        Requirements.Act(costResource, delegate (RequirementActionResult result)
        {
            if (result.Success)
            {
                Resource purchaseResource = bundle.GetPurchaseResource();
                string confirmText = "Buy " + WolfLang.String(purchaseResource.type, purchaseResource.amount) + " for " + WolfLang.String(costResource.type, costResource.amount) + "?";

                BasicDialog.Show(confirmText, new Dictionary<string, System.Action>() {
                    { Lang.Tran("yes"), () =>
                            {
                                BuyResourceCommand.CreateAndEnqueue(purchaseResource, costResource, null, null);

                                if (topDialog != null)
                                {
                                    topDialog.Close();
                                }

                                RootUI.Instance.DestroyAllInactiveDialogs();
                            }
                    } ,
                    {
                        Lang.Tran("no"), () =>
                            {
                            }
                    }
                });
            }

        });
    }

    /// <summary>
    /// Evaluates the chest cost in a chest-specific context. On success it closes the dialog before
    /// the chest coroutine starts.
    /// </summary>
    private static void HandlePurchase(BaseDialog topDialog, ShopChestItem chest, string itemId)
    {
        TrackEvent(chest.id);

        ChestRequirementContext context = new ChestRequirementContext(chest);

        Requirements.Eval(ResourcePredicate.Create(chest.cost), context).Act(delegate(RequirementActionResult result)
        {
            if (result.Success)
            {
                if (topDialog != null)
                {
                    topDialog.Close();
                }

                BuyChestCommand.StartCoroutine(chest, itemId);
            }
        });
    }

    /// <summary>
    /// Runs the purchase coroutine on Session, so it keeps running if this tile or its dialog is
    /// destroyed.
    /// </summary>
    private static void HandlePurchase(BaseDialog topDialog, InAppPurchaseBundle bundle)
    {
        TrackEvent(bundle.id);

        Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask(bundle, null, "shop"));
    }

    #endregion

    #region Tracking

    /// <summary>
    /// Reports an app.view event with the funnel page "shop_button_" plus the id; for example, id
    /// "farm" gives "shop_button_farm".
    /// </summary>
    private static void TrackEvent(string id)
    {
        Analytics.TrackEvent(
            "app.view", // Event code
            new Dictionary<string, string>() 
            {
                { "app_funnel_page", "shop_button_" + id }
            } // Parameters
        );
    }

    #endregion

    #region Scheduled Items

    public bool IsScheduled()
    {
        return containedItem != null && containedItem.IsScheduled();
    }

    /// <summary>
    /// Rechecks the cooldown each frame so the remaining-time text and the rooster follow the
    /// clock.
    /// </summary>
    public void Update()
    {
        if (IsScheduled()) {
            ProcessScheduledItem();
        }
    }

    /// <summary>
    /// Example: a 24-hour cooldown with the last purchase 20 hours ago gives 20 &lt; 24, so the
    /// cooldown is 86400 - 72000 = 14400 seconds, shown as a friendly time in a failing
    /// requirement. At 24 hours or more the requirement is reset. With no known purchase time the
    /// item counts as available.
    /// </summary>
    private void ProcessScheduledItem()
    {
        if (scheduledItemLastPurchaseTime == null && Session.Instance.Profile != null) {
            scheduledItemLastPurchaseTime = Session.Instance.Profile.ScheduledItems.GetLastPurchaseTimeForItem(containedItem.itemId);
        }
        bool available = true;
        if (scheduledItemLastPurchaseTime != null && Portrait.MultiButton != null) {
            RequirementSymbol requirement = Portrait.MultiButton.GetComponent<RequirementSymbol>();
            if (requirement != null) {
                uint cooldownInHours = containedItem.scheduledCoolDownInHours;
                TimeSpan timeFromLastPurchase = ServerTime.Instance.GetCurrentTime() - DateUtils.UnixTimeStampToDateTime(scheduledItemLastPurchaseTime.Value);
                if (timeFromLastPurchase.TotalHours < cooldownInHours) {
                    int cooldown = ((int)cooldownInHours * 3600) - (int)timeFromLastPurchase.TotalSeconds;
                    string cooldownStr = DateUtils.CreateFriendlyTimeSpanString(cooldown);
                    requirement.SetRequirements(new FalseDummyPredicate(SALang.Tran("scheduled-chest-in-cooldown", new Dictionary<string, string>(){ { "time", cooldownStr.ToString() } }, "Next Available in [time]")),
                        true, true);

                    available = false;
                }
                else {
                    requirement.ResetRequirements();
                }
            }
        }
        // The rooster is forced active and shows 1 while the item is available and 0 during
        // cooldown.
        if (Rooster != null) {
            Rooster.gameObject.SetActive(true);
            Rooster.SetRoosterFormula(() => {
                return available ? 1 : 0;
            });
        }
    }

    /// <summary>
    /// Only purchases of this tile's item matter. Clearing the cached time makes
    /// ProcessScheduledItem read the new purchase time from the profile.
    /// </summary>
    private void OnPurchased(string itemId)
    {
        if (containedItem != null && containedItem.itemId == itemId) {
            scheduledItemLastPurchaseTime = null;
            ProcessScheduledItem();
        }
    }

	/// <summary>
	/// Removing a handler that was never added is a no-op for C# events, so tiles that were never
	/// scheduled are also handled here.
	/// </summary>
	private void OnDestroy()
	{
		if (Session.Instance.Profile!=null)
			Session.Instance.Profile.ScheduledItems.OnScheduledItemPurchased -= OnPurchased;
	}
#endregion
}

/// <summary>
/// Main shop dialog: picks a layout from whether StaticUI is assigned and fills category tiles into
/// it.
/// </summary>
public class ShopDialog : BaseDialog
{
    const string MAIN_PREFAB_RESOURCE = "UI/dialogs/ShopDialog";

    public List<ShopCategory> CategoryOrder = new List<ShopCategory>();
    public GameObject WithHighlights;
    public GameObject HighlightAnchor;
    public GameObject WithoutHighlights;
    public GameObject StaticUI;
    public GameObject StaticHighlights;
    public ShopDialogCategory CategoryPrefab;

    public ShopHighlightedDialogItem HighlightPrefab;

    public List<ShopDialogCategory> categoryUis = new List<ShopDialogCategory>();

    /// <summary>
    /// Loads the shared static prefab once, so that Show and DoShowCategoryInner can reuse it.
    /// </summary>
    public static void PreloadPrefab()
    {
        if (!prefab)
            prefab = (GameObject)ResourceLoader.Instance.Load(MAIN_PREFAB_RESOURCE);
    }

    private static GameObject prefab;
    public static ShopDialog Show()
    {
        if (!prefab)
            prefab = (GameObject)ResourceLoader.Instance.Load(MAIN_PREFAB_RESOURCE);

        ShopDialog child = RootUI.AddDialogPrefab<ShopDialog>(prefab);

        List<ShopCategory> categories = new List<ShopCategory>();
        // Example: a category holding an in-app bundle and a chest is kept, while one holding only
        // in-app bundles or timelines is dropped. Null categories are dropped too.
        if (ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false))
        {
            foreach (var category in Config.Shared.shopCategories)
            {
                bool isB1G1Cat = false;
                if(category != null && category.items != null)
                {
                    foreach (var item in category.items)
                    {
                        if (item.inAppPurchaseBundle == null && item.inAppPurchaseTimeline == null)
                        {
                            isB1G1Cat = true;
                        }
                    }
                }
                if (isB1G1Cat)
                {
                    categories.Add(category);
                }
            }
        }
        else
        {
            categories.AddRange(Config.Shared.shopCategories);
        }



        
        // Setup runs before ApplyContext, so the context is pushed after the tiles are built.
        child.Setup(categories);
        child.ApplyContext();
        return child;
    }

    /// <summary>
    /// With a profile the category opens behind a transition via a coroutine on Session; without
    /// one it opens at once.
    /// </summary>
    public static void ShowCategory(ShopCategory category)
    {
        if (Session.HasProfile)
        {
            Session.Instance.StartCoroutine(DoShowCategory(category));
        }
        else 
        {
            DoShowCategoryInner(category);
        }
    }

    /// <summary>
    /// Waits a frame, shows the transition, waits for the fade-in to finish, and opens the dialog
    /// under cover. It releases the lock a frame later so the dialog is built before the transition
    /// clears.
    /// </summary>
    private static IEnumerator DoShowCategory(ShopCategory category)
    {
        yield return null;
        Transition.Lock transition = Transition.Show(TransitionType.Wolf);
        while (Transition.State == TranstionState.FadingIn)
            yield return null;
        DoShowCategoryInner(category);
        yield return null;
        transition.Release();
    }

    /// <summary>
    /// Opens a category dialog directly, without a ShopDialog, using the category dialog prefab
    /// referenced by the ShopDialog prefab's CategoryPrefab; the new dialog is passed as its own
    /// container.
    /// </summary>
    private static void DoShowCategoryInner(ShopCategory category)
    {
        if (!prefab)
            prefab = (GameObject)ResourceLoader.Instance.Load(MAIN_PREFAB_RESOURCE);

        if (prefab)
        {
            ShopDialog dialogPrefabComponent = prefab.GetComponent<ShopDialog>();
            if (dialogPrefabComponent && dialogPrefabComponent.CategoryPrefab)
            {
                var categoryDialog = RootUI.AddDialogPrefab<ShopCategoryDialog>(dialogPrefabComponent.CategoryPrefab.CategoryDialogPrefab);
                categoryDialog.Setup(categoryDialog, category);
            }
        }
    }

    protected override string GetTrackingAppFunnelPage() { return "shop"; }
    /// <summary>
    /// Pushes an in-shop context with no category for as long as this dialog is open; the Closed
    /// handler removes that same instance.
    /// </summary>
    protected override void ApplyContext()
    {
        InShopContext context = new InShopContext(Config.Root) { inShopCategory_id = null };
        Session.Instance.Context.PushContext(context);

        Closed += obj =>
        {
            Session.Instance.Context.RemoveContext(context);
        };
    }

    void Setup(IEnumerable<ShopCategory> categories)
    {
        if (StaticUI != null)
        {
            SetupStatic(categories);
        }
        else
        {
            SetupDynamic(categories);
        }
    }

    /// <summary>
    /// Pairs slots with categories in order. Once the categories run out, the enumerator is nulled
    /// and every remaining slot is hidden. For example, 5 slots and 3 categories set up slots 0–2
    /// and hide 3–4; categories beyond the slot count are ignored.
    /// </summary>
    void SetupStatic(IEnumerable<ShopCategory> categories)
    {
        var enumerator = categories.GetEnumerator();
        for (int i = 0; i < categoryUis.Count; i++)
        {
            if (enumerator != null)
            {
                if (enumerator.MoveNext())
                {
                    if (categoryUis[i] != null)
                    {
                        categoryUis[i].Setup(this, enumerator.Current);
                    }
                }
                else
                {
                    enumerator = null;
                }
            }
            if (enumerator == null)
            {
                GameObjectUtils.SetActiveIfExists(categoryUis[i], false);
            }
        }

        bool hasHighlights = ShopHighlightedDialogItem.HasValidHighlight();
        if (hasHighlights && StaticHighlights != null)
        {
            var item = StaticHighlights.GetComponentInChildren<ShopHighlightedDialogItem>();
            if (item != null)
            {
                item.SetUp();
            }
        }

        // The static layout turns off both dynamic containers and shows the highlight area only
        // when a valid highlight exists.
        GameObjectUtils.SetActiveIfExists(StaticUI, true);
        GameObjectUtils.SetActiveIfExists(StaticHighlights, hasHighlights);
        GameObjectUtils.SetActiveIfExists(WithoutHighlights, false);
        GameObjectUtils.SetActiveIfExists(WithHighlights, false);
    }

    /// <summary>
    /// Highlights need a prefab, an anchor and a valid highlight. The grid is taken from whichever
    /// container is used, so highlights without a WithHighlights object leave no grid and no
    /// categories are filled.
    /// </summary>
    void SetupDynamic(IEnumerable<ShopCategory> categories)
    {
        UIGrid resultGrid = null;

        bool hasHighlights = HighlightPrefab != null && HighlightAnchor != null && ShopHighlightedDialogItem.HasValidHighlight();
        if (hasHighlights)
        {
            if (WithHighlights != null)
            {
                GameObject spawn = NGUITools.AddChild(HighlightAnchor.gameObject, HighlightPrefab.gameObject);
                ShopHighlightedDialogItem item = spawn.gameObject.GetComponentInChildren<ShopHighlightedDialogItem>();
                if (item != null)
                {
                    item.SetUp();
                }
                resultGrid = WithHighlights.gameObject.GetComponentInChildren<UIGrid>();
            }
        }
        else
        {
            if (WithoutHighlights != null)
            {
                resultGrid = WithoutHighlights.gameObject.GetComponentInChildren<UIGrid>();
            }
        }
        GameObjectUtils.SetActiveIfExists(WithoutHighlights, !hasHighlights);
        GameObjectUtils.SetActiveIfExists(WithHighlights, hasHighlights);

        if (resultGrid != null)
        {
            // The category tiles come from CategoryPrefab and are collected in categoryUis, and
            // each tile receives this dialog and its category.
            ContentFiller.ContentFill(resultGrid.gameObject, CategoryPrefab, categoryUis, categories, (ui, category) =>
                {
                    ui.Setup(this, category);
                });
        }
    }

    /// <summary>
    /// Reports the shop as non-blocking.
    /// </summary>
    public override bool IsBlocking { get { return false; } }
}
