/*
 * Lists a shop category's items in a pooled grid and rebuilds it whenever the profile's timelines
 * update. Setup stores the parent dialog and category, subscribes Refresh to timelines.Updated
 * (removed in OnDestroy) and runs Refresh once. Each Refresh tracks a view, sets the title,
 * filters items by kind, moves buildings that fail non-cost requirements to the end, drops chests
 * whose show requirements fail, fills the grid and pushes an in-shop context that is removed when
 * the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class ShopCategoryDialog : BaseDialog
{
    public ShopCategoryDialogItem ItemPrefab;
    public SAPooledUITable Grid;

    ShopCategory category;

    /// <summary>
    /// Handed to every cell's Setup so cells know which dialog they are shown over.
    /// </summary>
    private BaseDialog topDialog;

    UserTimelines timelines;

    /// <summary>
    /// Setup the dialog
    /// </summary>
    /// <param name="topDialog">the parent dialog this will be shown over</param>
    /// <param name="category">the shop category</param>
    public void Setup(BaseDialog topDialog, ShopCategory category)
    {
        this.topDialog = topDialog;
        this.category = category;

        timelines = Session.Instance.Profile.Timelines;
        // Refresh runs again on every timeline update, so bundle and timeline items appear or
        // vanish as timelines change.
        timelines.Updated += Refresh;

        Refresh();
    }

    void OnDestroy()
    {
        if (timelines != null)
        {
            timelines.Updated -= Refresh;
        }
    }

    void Refresh()
    {
        // Unity's bool conversion is false once the object is destroyed, so a late Updated call
        // does nothing.
        if (!this)
        {
            return;
        }

        // Sent on every refresh, not only the first, since automatic tracking is off.
        Analytics.TrackEvent("app.view", new Dictionary<string, string>
        {
            { "app_funnel_page", "shop_category_" + category.id }
        });

        if (Dialog)
        {
            // Falls back to the raw category id when no name is set.
            Dialog.Title = category.name != null ? Lang.Tran(category.name) : category.id;
        }

        // Building items need a resolved building not tagged hidden; bundle items need IAPs
        // enabled and an SKU with a Google Play id; timeline items need an in-progress step with a
        // bundle; items with none of these ids are always kept.
        List<ShopCategoryItem> itemsToShow = ArrayUtils.FindAll(category.items, delegate(ShopCategoryItem item)
        {
            bool showItem = true;

            if (!String.IsNullOrEmpty(item.building_id))
            {
                showItem = item.building != null && !ArrayUtils.Contains(item.building.GetTags(), "hidden");
            }
            else if (!String.IsNullOrEmpty(item.inAppPurchaseBundle_id))
            {
                showItem = !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs)
                           && item.inAppPurchaseBundle != null
                           && item.inAppPurchaseBundle.sku != null
                           && !String.IsNullOrEmpty(ConfigUtils.Resolve(item.inAppPurchaseBundle.sku.googlePlaySku));
            }
            else if (!String.IsNullOrEmpty(item.inAppPurchaseTimeline_id))
            {
                UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(item.inAppPurchaseTimeline_id);

                showItem = !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs)
                           && timeline != null
                           && timeline.Bundle != null
                           && timeline.StepStatus == TimelineStatusTO.Status.InProgress;
            }

            return showItem;
        }).ToList();

        // place locked-by-incomplete-requirements last
        UserProfile profile = Session.Instance.Profile;
        RequirementContext requirementContext = new RequirementContext(profile);

        int numRequirementFails = 0;
        // Walking backwards keeps RemoveAt from shifting unvisited items. For [A, B, C, D] where B
        // fails: B is removed and reinserted at index 3 to give [A, C, D, B]; later failures go in
        // before it, keeping their original order.
        for (int i = itemsToShow.Count - 1; i >= 0; --i)
        {
            ShopCategoryItem item = itemsToShow[i];
            if (item.building != null)
            {
                requirementContext.Target = item.building;
                Requirements.EvalResult entryEvalResult = Requirements.EvalBuilding(requirementContext);
                // Items failing only on cost stay in place.
                if (!entryEvalResult.Passed && !entryEvalResult.IsCostRelatedRequirementOnly())
                {
                    itemsToShow.RemoveAt(i);
                    itemsToShow.Insert(itemsToShow.Count - numRequirementFails, item);
                    ++numRequirementFails;
                }
            }

            // also filter chests that are not unlocked yet
            if (item.chest != null)
            {
                // When show requirements fail, the entry at index i is removed.
                var showRequirements = item.chest.showRequirements;
                if (showRequirements != null)
                {
                    bool passedShowRequirements = Requirements.Eval(showRequirements);
                    if (!passedShowRequirements)
                    {
                        itemsToShow.RemoveAt(i);
                    }
                }
            }
        }

        if (Grid != null)
        {
            Grid.KeepInvisible = true;
            Grid.GenerateAllCellsFromStart = true;
            Grid.Populate(delegate(SAPooledUITable table, ShopCategoryItem item, int cellIndex)
            {
                ShopCategoryDialogItem prefab = ItemPrefab;
                // For items that are not timeline-backed, the lookup uses their empty timeline id;
                // a timeline bundle with a shop prefab replaces ItemPrefab for that cell.
                UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(item.inAppPurchaseTimeline_id);
                if (timeline != null && timeline.Bundle != null && timeline.Bundle.shopPrefab != null)
                {
                    GameObject asset = (GameObject)ResourceLoader.Instance.Load(timeline.Bundle.shopPrefab);
                    prefab = asset.GetComponent<ShopCategoryDialogItem>();
                }

                ShopCategoryDialogItem dialogItem = table.GetPooledInstance(prefab);
                dialogItem.Setup(topDialog, item);
                return dialogItem.gameObject;
            }, itemsToShow);
            Grid.Refresh(true);
        }

        // Each refresh pushes a further context and adds its own removal handler, so all of them
        // come off on close.
        ApplyContext(category);
    }

    protected override bool TrackEventsAutomatically
    {
        get
        {
            return false;
        }
    }

    protected override string GetTrackingAppFunnelPage()
    {
        return category != null ? "shop_category_" + category.id : "UNDETERMINED"; // fallback in case category wasn't set
    }

    private void ApplyContext(ShopCategory category)
    {
        //add context
        var context = new com.torvinex.wolf.config.InShopContext(Config.Root)
        {
            inShopCategory_id = category.id
        };
        Session.Instance.Context.PushContext(context);

        //remove on close
        Closed += delegate(SABaseDialog obj)
        {
            // Removes the same context instance that this call pushed.
            Session.Instance.Context.RemoveContext(context);
        };
    }

    public ShopCategory GetCategory()
    {
        return category;
    }
    
    public override bool IsBlocking
    {
        get { return false; }
    }
}
