/*
 * Shows a full-screen offer for one in-app purchase bundle, either from a timeline step or in a
 * debug mode where the buy button only closes the dialog. A static entry point loads the prefab,
 * sets the tracking fields and calls Setup. Setup merges runs of identical bundle items, fills the
 * fixed slots first and puts the rest in a pooled grid, then ties a countdown to the timeline's
 * next event and wires the buy button. The dialog closes itself when its bundle's SKU purchase is
 * consumed, when the countdown finishes, or on buy in debug mode. Tracking is manual: Setup sends
 * the view event and Close sends the close event, with bundle, traffic source and timeline id
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using valvivex;
using UnityEngine;

public class FullscreenBundleDialog : BaseDialog
{
    InAppPurchaseBundle bundle;

    [SerializeField]
    PortraitPanelSymbol portrait;
    [SerializeField]
    BundleItem[] staticItems;
    [SerializeField]
    SAPooledUITable Grid;
    [SerializeField]
    BundleItem itemPrefab;

    [SerializeField]
    GameObject countdownContainer;
    [SerializeField]
    Countdown countdown;

    [SerializeField]
    UILabel skuName;
    [SerializeField]
    UILabel bundleName;
    [SerializeField]
    UILabel tipText;
    [SerializeField]
    UILabel dividerText;

    [SerializeField]
    ButtonSymbol BuyButton;

    [SerializeField]
    UILabel calloutText;

    string trafficSource;
    string timelineId;
    /// <summary>
    /// Stays true on the timeline path; ShowInProgressDebug clears it so the buy button closes
    /// instead of purchasing.
    /// </summary>
    bool allowPurchases = true;

    protected override bool TrackEventsAutomatically
    {
        get { return false; }
    }

    public static void ShowInProgress(UserTimeline timeline, InAppPurchaseTimelineStepBundle step, string timelineId, string trafficSource)
    {
        // When IAPs are disabled by config, nothing is loaded and no dialog appears.
        if (!ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
        {
            var prefab = ResourceLoader.Instance.Load(step.inProgressDialog) as GameObject;

            if (prefab != null)
            {
                var dialog = RootUI.AddDialogPrefab<FullscreenBundleDialog>(prefab);
                // Assigned before Setup, which ends by sending the view event whose parameters
                // read these fields.
                dialog.trafficSource = trafficSource;
                dialog.timelineId = timelineId;
                dialog.Setup(timeline, step.bundle);
            }
        }
    }

    public static void ShowInProgressDebug(UserTimeline timeline, UnityAsset dialogPrefab, InAppPurchaseBundle bundle, string timelineId, string trafficSource)
    {
        var prefab = ResourceLoader.Instance.Load(dialogPrefab) as GameObject;

        if (prefab != null)
        {
            var dialog = RootUI.AddDialogPrefab<FullscreenBundleDialog>(prefab);
            dialog.trafficSource = trafficSource;
            dialog.timelineId = timelineId;
            dialog.allowPurchases = false;
            dialog.Setup(timeline, bundle);
        }
    }

    protected override string GetTrackingAppFunnelPage()
    {
        return "bundle_fullscreen";
    }

    private void Awake()
    {
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the static event from calling
        // into a destroyed dialog.
        WolfIAP.PurchaseConsumed += HandlePurchaseConsumed;
    }

    private void OnDestroy()
    {
        WolfIAP.PurchaseConsumed -= HandlePurchaseConsumed;
    }

    private void HandlePurchaseConsumed(string skuId)
    {
        // The bundle is stored only in Setup, so a consumption reported before Setup is ignored.
        if (bundle != null && bundle.sku != null)
        {
            if (bundle.sku_id == skuId)
            {
                Close();
            }
        }
    }

    private void Setup(UserTimeline timeline, InAppPurchaseBundle bundle)
    {
        // Equal neighbours collapse into one entry with a count, so [A, A, B] gives A×2 and B×1.
        List<ItemCounts> distinctItems = MakeDistinctItems(bundle);

        int offsetItems = 0;

        // Fill static items and calc the offset
        for (offsetItems = 0; offsetItems < staticItems.Length && offsetItems < distinctItems.Count; ++offsetItems)
        {
            // A null slot or entry is skipped but still uses up its index, so that group is never
            // passed to the grid.
            if (staticItems[offsetItems] != null && distinctItems[offsetItems] != null)
            {
                staticItems[offsetItems].Setup(distinctItems[offsetItems].item, distinctItems[offsetItems].quantity);
            }
        }


        // The grid only gets the groups left over after the fixed slots; with 3 slots and 5
        // groups, GetRange(3, 2) passes groups 3 and 4.
        if (null != Grid && offsetItems < distinctItems.Count)
        {
            var remainingItems = distinctItems.GetRange(offsetItems, distinctItems.Count - offsetItems);
            int numItems = remainingItems.Count;
            Grid.KeepInvisible = true;
            Grid.GenerateAllCellsFromStart = true;
            Grid.Populate<ItemCounts>(delegate(SAPooledUITable table, ItemCounts item, int cellIndex)
            {
                var pooledItem = table.GetPooledInstance<BundleItem>(itemPrefab);
                pooledItem.Setup(item.item, item.quantity);
                return pooledItem.gameObject;
            }, remainingItems);
            Grid.Refresh(true);
        }

        portrait.SetTemplate(bundle);

        if (countdownContainer)
        {
            // The debug path can pass a null timeline, which hides the countdown.
            countdownContainer.SetActive(timeline != null && timeline.NextEvent != null);
        }

        if (countdown)
        {
            if (timeline != null && timeline.NextEvent != null)
            {
                countdown.SetTargetTime(timeline.NextEvent.Value);
                // When the timer for the next timeline event runs out, the offer closes itself.
                countdown.OnFinished += Close;
            }
        }

        this.bundle = bundle;
        if (bundle != null)
        {
            Dialog.Title = Lang.Tran(bundle.bundleName);
            PopulateUtil.Activate(bundleName, Lang.Tran(bundle.bundleName));
            PopulateUtil.Activate(tipText, Lang.Tran(bundle.tipText));
            PopulateUtil.Activate(dividerText, Lang.Tran(bundle.dividerText));
            PopulateUtil.Activate(calloutText, Lang.Tran(bundle.calloutText));
            // Without an SKU, the SKU label and buy button are left as the prefab set them.
            if (bundle.sku != null)
            {
                PopulateUtil.Activate(skuName, Lang.Tran(bundle.sku.name));
                if (BuyButton != null)
                {
                    // The handler captures the bundle and timeline given to Setup, not the fields.
                    BuyButton.ResetOnClick(delegate(ButtonSymbol sym)
                    {
                        if (allowPurchases)
                        {
                            // The purchase runs as a coroutine on this dialog, so Unity stops it
                            // if the dialog's GameObject is destroyed.
                            StartCoroutine(WolfIAP.StartPurchaseTask(bundle, timeline, trafficSource));
                        }
                        else
                        {
                            Close();
                        }
                    });
                    BuyButton.SetText(WolfIAP.GetPriceStr(bundle.sku));
                }
            }
        }

        // Sent by hand because TrackEventsAutomatically returns false.
        TrackEvent("app.view");
    }

    protected override void AddTrackingParameters(Dictionary<string, string> parameters)
    {
        base.AddTrackingParameters(parameters);

        if (bundle != null)
        {
            parameters["iap_bundle"] = bundle.id;
        }

        if (!string.IsNullOrEmpty(trafficSource))
        {
            parameters["ig_traffic_source"] = trafficSource;
        }

        if (!string.IsNullOrEmpty(timelineId))
        {
            parameters["iap_timeline"] = timelineId;
        }
    }


    public override void Close()
    {
        base.Close();
        // Tracked after base.Close, so every closing path, including countdown and purchase,
        // reports the close.
        TrackCloseEvent();
    }

    /// <summary>
    /// Only adjacent items with identical JSON are merged; [A, A, B, A] gives A×2, B×1, A×1.
    /// </summary>
    static List<ItemCounts> MakeDistinctItems(InAppPurchaseBundle bundle)
    {
        List<ItemCounts> result = new List<ItemCounts>();

        string previousValue = null;

        foreach (var item in bundle.items)
        {
            string newValue = ValvivexJson.Serialize(item);

            if (newValue == previousValue)
            {
                // previousValue starts null, so the first item always adds a new entry before Last
                // is used.
                result.Last().quantity++;
            }
            else
            {
                result.Add(new ItemCounts { item=item });
            }

            previousValue = newValue;
        }

        return result;
    }

    internal class ItemCounts
    {
        internal InAppPurchaseBundleItem item;
        /// <summary>
        /// Starts at 1 because each entry is created for the first item of its run.
        /// </summary>
        internal int quantity = 1;
    }
}
